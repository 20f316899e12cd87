/*
 * Builds the network graph in the order Main follows. AddNewTopo places NUMNODE nodes on distinct
 * random grid points, and AddNeibour links nodes within COMMUNICATIONRANGE.
 * SortTopoNodeAndCalculateHopCount then sets hop counts by breadth-first search from node 0.
 * AddParrent keeps one lower-hop neighbour per node, and CheckDisputeChannel groups siblings. Each
 * step reads what the step before it set, so this order is required.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Project_1
{
    class Topology
    {
        /// <summary>
        /// Nodes in ID order: Topo[i] has NodeID i, which Program relies on to look nodes up by ID.
        /// </summary>
        List<Node> topo = new List<Node>();
        List<Node> nodeSorted = new List<Node>();
        Random r = new Random();

        internal List<Node> Topo { get => topo; set => topo = value; }
        internal List<Node> NodeSorted { get => nodeSorted; set => nodeSorted = value; }

        public void AddNewTopo(int numberNode)
        {
            GridDatabase gridDB = new GridDatabase();
            gridDB.GenerateSpaceMenu();
           
            for (int i = 0; i < numberNode; i++)
            {
                Node node = new Node();
                node.NodeID = i;
                // Any remaining grid point may be picked; NUMNODE must not exceed the point count.
                int ranPoint = r.Next(0, gridDB.SpaceMenu.Count);
                node.Location = gridDB.SpaceMenu[ranPoint];
                // Removing the chosen point keeps every node on a distinct position.
                gridDB.SpaceMenu.RemoveAt(ranPoint);
                topo.Add(node);
            }
            
        }


        public void AddNeibour(Node node)
        {
            foreach (Node nodeTemp in topo)
            {
                if (isNeibour(node, nodeTemp))
                {
                    node.Neibour.Add(nodeTemp);
                }
            }
        }
        /// <summary>
        /// Uses Euclidean distance within COMMUNICATIONRANGE and excludes 0, so a node is not its
        /// own neighbour. With spacing 10 and range 15, side points (10) and diagonals (about 14.1)
        /// qualify, and points 20 apart do not.
        /// </summary>
        bool isNeibour(Node nodeCheck1, Node nodeCheck2)
        {
            double distance;
            distance = Math.Sqrt((nodeCheck1.Location.XAxis - nodeCheck2.Location.XAxis) * (nodeCheck1.Location.XAxis - nodeCheck2.Location.XAxis)
                + (nodeCheck1.Location.YAxis - nodeCheck2.Location.YAxis) * (nodeCheck1.Location.YAxis - nodeCheck2.Location.YAxis));


            if ((distance <= Cons.COMMUNICATIONRANGE) && distance != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Runs a breadth-first search from Topo[0]: each node's HopCount is one more than the hop
        /// count of the node that first reached it. NodeSorted lists nodes in visit order, and
        /// unreached nodes keep HopCount 0.
        /// </summary>
        public void SortTopoNodeAndCalculateHopCount()
        {


            Queue<Node> vertexNaiveBFSResult = new Queue<Node>();
            Queue<Node> task = new Queue<Node>();
            List<Node> Visited = new List<Node>();
            task.Enqueue(topo[0]);
            Visited.Add(topo[0]);
            while (task.Count > 0)
            {
                Node v = task.Dequeue();
                vertexNaiveBFSResult.Enqueue(v);

                foreach (Node t in v.Neibour)
                {
                    // Marking a node when it is queued means it is queued once and keeps the
                    // smallest hop count.
                    if (!Visited.Contains(t))
                    {
                        task.Enqueue(t);
                        Visited.Add(t);
                        t.HopCount = v.HopCount + 1;
                    }
                }
            }
            while (vertexNaiveBFSResult.Count > 0)
            {
                Node t = vertexNaiveBFSResult.Dequeue();
                nodeSorted.Add(t);
               
            }

        }

       
        /// <summary>
        /// True when the two nodes are neighbours and the second argument has the lower hop count.
        /// AddParrent passes the node being set up as the first argument, so it collects neighbours
        /// closer to node 0.
        /// </summary>
        bool isParrent(Node nodeCheckParrent, Node nodeCheckChild)
        {
            if (isNeibour(nodeCheckChild, nodeCheckParrent) && (nodeCheckChild.HopCount < nodeCheckParrent.HopCount))
                return true;
            else
                return false;
        }

        public void AddParrent(Node node)
        {
            // Node 0 is its own parent; no hop count is below 0, so this stays its only entry.
            if(topo[0].Parrent.Count == 0)
            {
                topo[0].Parrent.Add(topo[0]);
            }

            foreach (Node nodeTemp in topo)
            {
                if (isParrent(node, nodeTemp))
                {
                    node.Parrent.Add(nodeTemp);
                }
            }

            // Only a node that has no lower-hop neighbour, such as one the search never reached,
            // becomes its own parent.
            if(node.Parrent.Count == 0)
            {
                Console.WriteLine(" NONE ");
                node.Parrent.Add(node);
            }
            else
            {
              // In a breadth-first search, neighbours differ by at most one hop, so every
              // candidate has exactly one hop fewer, and any survivor leads one step closer to
              // node 0.
              while(node.Parrent.Count != 1)
                {
                    // Removes random entries until one parent is left.
                    int ranNode = r.Next(0, node.Parrent.Count);
                    node.Parrent.RemoveAt(ranNode);
                }
            }





        }
        /// <summary>
        /// Groups non-collector nodes that share a parent, adding each of them once to that
        /// parent's DisputeChannel.
        /// </summary>
        public void CheckDisputeChannel()
        {
            foreach (Node node in topo)
            {
                foreach (Node node1 in topo)
                {
                    // Node 0 is excluded as a child, and a node is added only if another non-zero
                    // node shares its parent, so a parent's only child is never listed.
                    if (node.NodeID != 0 && node1.NodeID != 0)
                    {
                        if (node.NodeID != node1.NodeID)
                        {
                            foreach (Node item in node.Parrent)
                            {

                                foreach (Node item1 in node1.Parrent)
                                {

                                    if (item.NodeID == item1.NodeID)
                                    {
                                        // Every ordered pair is visited, so each child sharing the
                                        // parent is added here once, as node.
                                        if (!item.DisputeChannel.Contains(node))
                                        {
                                            item.DisputeChannel.Add(node);
                                        }

                                    }
                                }
                            }

                        }
                    }
                }
            }
        }


    }
}
