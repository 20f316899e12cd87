/*
 * Drives the simulation. Main builds and prints the topology once, then runs three parameter
 * sweeps over generation ratio, packet lifetime and queue limit. In each run, mainProgramLoop
 * steps through TIMEENDPROGRAM slots and appends one tab-separated result line to a file. Each
 * slot generates packets, lets one node pass its head packet to its parent, completes packets at
 * node 0, ages every packet and drops the expired ones. The static packetNet list, which Node
 * shares, and Cons form the global state that Main resets between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
namespace Project_1
{
    class Program
    {
        /// <summary>
        /// One generator serves both packet generation and isDropPacket.
        /// </summary>
        static Random r = new Random();
       /// <summary>
       /// Every packet created in the current run, in creation order, including completed and
       /// dropped ones.
       /// </summary>
       public static List<Packet> packetNet = new List<Packet>();
        static void Main(string[] args)
        {
            Topology topology = new Topology();
            topology.AddNewTopo(Cons.NUMNODE);
           

            // Each node's neighbour list must be filled before the breadth-first search, which
            // walks these lists.
            foreach (Node node in topology.Topo)
            {
                topology.AddNeibour(node);
            }

            Console.WriteLine("Sorted list node: ");
            // Hop counts must exist before AddParrent, which compares them.
            topology.SortTopoNodeAndCalculateHopCount();
            foreach (Node node in topology.NodeSorted)
            {
                Console.Write(node.NodeID.ToString() + " -> ");
            }
            foreach (Node node in topology.Topo)
            {
                topology.AddParrent(node);
            }
            foreach (Node node in topology.Topo)
            {
                Console.WriteLine("\nNode " + node.NodeID.ToString() + ": (" + node.Location.XAxis.ToString() + ", " + node.Location.YAxis.ToString() + ")");
                Console.Write("Neibour list: ");
                foreach (Node item in node.Neibour)
                {
                    Console.Write(item.NodeID.ToString() + ", ");
                }
                Console.Write("\nParrent list:");
                foreach (Node item in node.Parrent)
                {
                    if (item.Parrent.Count == 0)
                    {
                        Console.WriteLine("NULL");
                       
                    }
                    else
                        Console.Write(item.NodeID);
                }

                Console.WriteLine("\nhopCount: " + node.HopCount.ToString());
            }
            Console.WriteLine("");

            Console.WriteLine();
            // Needs each node's single parent, so it must follow AddParrent.
            topology.CheckDisputeChannel();
            
            foreach(Node node in topology.Topo)
            {
                // Only parents with at least two non-zero children have entries.
                if(node.DisputeChannel.Count != 0)
                {
                    Console.Write("Tai Node " + node.NodeID.ToString() + " co cac node tranh chap kenh truyen: ");
                    foreach (Node item in node.DisputeChannel)
                    {
                        Console.Write(item.NodeID.ToString() + ", ");
                    }
                    Console.WriteLine();
                }
            }
            Console.WriteLine();
            

            // Append mode keeps lines from earlier program runs; each sweep run adds one line at
            // its last slot.
            FileStream fs4 = new FileStream("GENERATEPACKETRATIO.txt", FileMode.Append, FileAccess.Write, FileShare.Write);
            StreamWriter sw4 = new StreamWriter(fs4);
            // 101 runs at ratios from 0 to 100 percent; the final value of 100 stays in effect for
            // both later sweeps.
            for(int i = 0; i<=100; i ++)
            {
                Cons.GENERATEPACKETRATIO = i;
                // Slot 0 seeds packets and slots 1 to TIMEENDPROGRAM-1 simulate, so with the
                // defaults each run makes 100 calls.
                while (Cons.TIMESLOT < Cons.TIMEENDPROGRAM)
                    mainProgramLoop(topology, fs4, sw4);
                // Resets the per-run state; neighbour links, hop counts, parents and dispute lists
                // carry over to the next run.
                Cons.TIMESLOT = 0;
                Cons.PACKETID= 0;
                packetNet.Clear();
                foreach (Node node in topology.Topo)
                {
                    node.Storage.Clear();
                    node.Latancy = 0;
                    node.TotalCompletePacket = 0;
                }

            }
            sw4.Close();
            fs4.Close();

            FileStream fs1 = new FileStream("TTL.txt", FileMode.Append, FileAccess.Write, FileShare.Write);
            StreamWriter sw1 = new StreamWriter(fs1);
           // 16 runs with lifetimes from 5 to 20; LIFETIMEPACKET stays at 20 during the queue
           // sweep.
           for(int i = 5; i<= 20; i++)
            {
                Cons.LIFETIMEPACKET = i;
                while (Cons.TIMESLOT < Cons.TIMEENDPROGRAM)
                    mainProgramLoop(topology, fs1, sw1);
                Cons.TIMESLOT = 0;
                Cons.PACKETID = 0;
                packetNet.Clear();
                foreach (Node node in topology.Topo)
                {
                    node.Storage.Clear();
                    node.Latancy = 0;
                    node.TotalCompletePacket = 0;
                }
                
            }

            FileStream fs2 = new FileStream("Queuesize.txt", FileMode.Append, FileAccess.Write, FileShare.Write);
            StreamWriter sw2 = new StreamWriter(fs2);
            // 17 runs with queue limits from 4 to 20, using the ratio of 100 and lifetime of 20
            // left by the earlier sweeps.
            for (int i = 4; i <= 20; i++)
            {
                Cons.CHANNELSIZE = i;
                while (Cons.TIMESLOT < Cons.TIMEENDPROGRAM)
                    mainProgramLoop(topology, fs2, sw2);
                Cons.TIMESLOT = 0;
                Cons.PACKETID = 0;
                packetNet.Clear();
                foreach (Node node in topology.Topo)
                {
                    node.Storage.Clear();
                    node.Latancy = 0;
                    node.TotalCompletePacket = 0;
                }

            }

            // StreamWriter buffers its output; Close writes the remaining lines to the files.
            sw1.Close();
            fs1.Close();
            sw2.Close();
            fs2.Close();
            Console.WriteLine("Press any key to quit.");
            Console.ReadKey();
        }

        /// <summary>
        /// Processes one time slot. Slot 0 only seeds packets. Later slots generate, send,
        /// complete, age and drop packets in that order. At the last slot, the averaged latency and
        /// the tallies are written to sw as one line.
        /// </summary>
        static void mainProgramLoop(Topology topology, FileStream fs, StreamWriter sw)
        {
            if (Cons.TIMESLOT == 0)
            {
                Console.WriteLine("TimeSlot dau tien: ");
                foreach (Node node in topology.Topo)
                {
                    if (node.NodeID != 0)
                    {
                        // Every non-zero node gets one packet, so each run starts with NUMNODE-1
                        // packets.
                        node.AddNewPacket();
                        Console.WriteLine("Node " + node.NodeID.ToString() + " have new packet!");
                    }
                }
                Cons.TIMESLOT++;
                Console.WriteLine("Het TimeSlot dau tien. \n");
            }
            else
            {
                
                Console.Write("Bat dau xu ly TimeSlot " + Cons.TIMESLOT.ToString() + "\n");
                CheckNewPacket(topology);
                DisputeChannelProcess(topology);
                PrintPacketInStorageOfNode(topology);
                // Sending comes before completion, so a packet handed to node 0 completes in the
                // same slot.
                SendPacket(topology);

                CompletePacket(topology);
                // Aging follows sending, so a packet sent this slot starts its next hop at
                // LIFETIMEPACKET-1.
                LifeTimePacketNetReduce();
                // Runs after aging, so a packet is dropped on the slot its lifetime reaches 0.
                CheckDroppedPacketByTTL(topology);
                PrintPacketInStorageOfNode(topology); PrintPacketNet();
                // TIMEENDPROGRAM-1 is the last slot processed, because Main stops once TIMESLOT
                // reaches TIMEENDPROGRAM.
                if(Cons.TIMESLOT == Cons.TIMEENDPROGRAM -1)
                {
                    // Sums the per-node average waits and divides by NUMNODE, counting node 0 and
                    // nodes without completions as 0; for example, averages of 2 and 4 on two
                    // nodes give 6 / 9 ≈ 0.67.
                    Cons.AVGLATANCY = CalculateLatancy(topology)/Cons.NUMNODE;
                }

                Console.WriteLine();
                Count count = CountPacket();
                if (Cons.TIMESLOT == Cons.TIMEENDPROGRAM -1)
                {
                    // Columns: performance, average latency, TTL drops, storage drops, total
                    // drops, completed, still at a node, total packets.
                    sw.WriteLine(count.Performance.ToString() + '\t' + Cons.AVGLATANCY.ToString() + '\t' + count.DroppedPacketByTTL.ToString() + '\t' + count.DroppedPacketByStorage.ToString() + '\t' + count.TotalDroppedPacket.ToString() + '\t' + count.CompletePacket.ToString() + '\t' + count.StillAtNodePacket.ToString() + '\t' + packetNet.Count.ToString() );
                }
                Console.WriteLine();
                
                Console.WriteLine("Xu ly xong TimeSlot " + Cons.TIMESLOT.ToString() + ".\n");

                Cons.TIMESLOT++;




            }
        }

        static void DisputeChannelProcess(Topology topology)
        {
            
            foreach (Node node in topology.Topo)
            {

                List<Node> processingStation = new List<Node>();

                if (node.DisputeChannel.Count != 0)
                {
                    foreach(Node item in node.DisputeChannel)
                    {
                        if(item.Storage.Count != 0)
                        processingStation.Add(item);
                    }
                    if (processingStation.Count ==0)
                    {
                        
                    }
                    else if (processingStation.Count == 1)
                    {
                       
                        continue;
					}


				}

            }

      


        }
        /// <summary>
        /// Gives each non-zero node below its CHANNELSIZE limit a chance to create one packet; node
        /// 0 never generates.
        /// </summary>
        static void CheckNewPacket(Topology topology)
        {
            foreach (Node node in topology.Topo)
            {
                // r.Next(0, 100) returns 0 to 99, so a packet is added with a chance of
                // GENERATEPACKETRATIO percent: never at 0, always at 100.
                if(node.NodeID != 0 && node.Storage.Count < Cons.CHANNELSIZE && !(r.Next(0, 100) >= Cons.GENERATEPACKETRATIO))
                {
                    node.AddNewPacket();
                    Console.WriteLine("Node " + node.NodeID.ToString() + " have new Packet!: ");
                }
               
            }
        }
        /// <summary>
        /// Completes every packet that reached node 0 this slot and charges each hop's wait to the
        /// node where it was spent. Latancy sums the waits, and TotalCompletePacket counts the
        /// packets for CalculateLatancy to average. For example, Way [5, 2] with TimeForWay [3, 1]
        /// adds 3 to node 5 and 1 to node 2, and one count to each.
        /// </summary>
        static void CompletePacket(Topology topology)
        {
            foreach (Packet item in topology.Topo[0].Storage)
            {
                item.PacketStatus = PacketStatus.Complete;
                packetNet[packetNet.IndexOf(item)].PacketStatus = PacketStatus.Complete;

                for (int i = 0; i < item.Way.Count; i ++)
                {
                    // Topo is in ID order from 0, so Way[i] indexes the node the hop was spent at.
                    topology.Topo[item.Way[i]].Latancy += item.TimeForWay[i];
                    topology.Topo[item.Way[i]].TotalCompletePacket ++;
                }


                Console.WriteLine("Packet " + item.PacketID.ToString() + " complete!");
            }

                // The clear comes after the loop because changing a list inside its foreach
                // throws; node 0 carries no packets into the next slot.
                topology.Topo[0].Storage.Clear();
        }
        /// <summary>
        /// Ages every packet in packetNet by one slot, completed and dropped ones included; their
        /// lifetimes go below 0 without effect, since the drop check also tests status.
        /// </summary>
        static void LifeTimePacketNetReduce()
        {
            foreach (Packet item in packetNet)
            {
                item.LifeTime--;
            }
        }
        /// <summary>
        /// DropPacketByTTL changes only the node's Storage, not packetNet, so this loop's
        /// enumeration stays valid.
        /// </summary>
        static void CheckDroppedPacketByTTL(Topology topology)
        {
            foreach (Packet item in packetNet)
            {
                // PacketLocation is the node holding the packet, so it is dropped from there.
                if (isDropPacket(item) && item.PacketStatus == PacketStatus.StillAtNode)
                    topology.Topo[item.PacketLocation].DropPacketByTTL(item);
               
            }

        }
        /// <summary>
        /// Lifetimes fall by exactly 1 per slot, so the equality test catches a packet on the slot
        /// it reaches 0.
        /// </summary>
        static bool isDropPacket(Packet packet)
        {
            int temp = r.Next(0, 100);
            if (packet.LifeTime == 0 && packet.PacketStatus == PacketStatus.StillAtNode)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Logs each packet's final status, or its holder if it is still in transit; the continue
        /// statements keep the checks exclusive.
        /// </summary>
        static void PrintPacketNet()
        {
			foreach (Packet item in packetNet)
			{
                if(item.PacketStatus == PacketStatus.Complete)
                {
                    Console.WriteLine("Packet " + item.PacketID.ToString() + " was completed!");
					continue;
				}
                if (item.PacketStatus == PacketStatus.DroppedByStorage)
				{
					Console.WriteLine("Packet " + item.PacketID.ToString() + " was droped because out of storage! ");
                    continue;
				}
				if (item.PacketStatus == PacketStatus.DroppedByTTL)
				{
					Console.WriteLine("Packet " + item.PacketID.ToString() + " was droped because of TTL! " );
					continue;
				}

				Console.WriteLine("Packet " + item.PacketID.ToString() + " at Node " + item.PacketLocation.ToString());
			}
		}
        /// <summary>
        /// Logs each node's queue, head first.
        /// </summary>
        static void PrintPacketInStorageOfNode(Topology topology)
        {
            foreach (Node node in topology.Topo)
            {
                Console.Write("Node " + node.NodeID.ToString() + " have packets: ");
                foreach (Packet item in node.Storage)
                {
                    Console.Write("Packet " + item.PacketID.ToString() + ",");

                }
                Console.WriteLine();
            }
        }

        /// <summary>
        /// Schedules senders in turn: TIMESLOT % NUMNODE picks the one node that may send, and a
        /// remainder of 0 maps to the last node, so node 0 never sends. With 9 nodes, slot 9 gives
        /// 0 and node 8 sends; slot 10 gives 1 and node 1 sends. The sender records the hop and
        /// then moves its head packet to Parrent[0].
        /// </summary>
        static void SendPacket(Topology topology)
        {
            foreach (Node node in topology.Topo)
            {
                node.NodeStatus = NodeStatus.Take;
            }
            Cons.DIVIDER = Cons.TIMESLOT % Cons.NUMNODE;
            if (Cons.DIVIDER == 0)
            {
                topology.Topo[topology.Topo.Count - 1].NodeStatus = NodeStatus.Send;
				if (topology.Topo[topology.Topo.Count - 1].Storage.Count == 0)
				{
					Console.WriteLine("Nothing to send!");
				}
				else
				{
					// Packet does not override Equals, so packetNet[IndexOf(x)] is x itself, and
					// these lookups act on the head packet directly.
					if (packetNet[packetNet.IndexOf(topology.Topo[topology.Topo.Count - 1].Storage[0])].PacketStatus == PacketStatus.StillAtNode)
					{

						// Node 0 is never added to Way, so Way and TimeForWay stay the same length.
						if (topology.Topo[topology.Topo.Count - 1].Parrent[0].NodeID != 0)
                        {
							topology.Topo[topology.Topo.Count - 1].Storage[0].Way.Add(topology.Topo[topology.Topo.Count - 1].Parrent[0].NodeID);
						}
						// The wait at this node is LIFETIMEPACKET minus the remaining lifetime;
						// with 10, a packet at 7 has waited 3 slots.
						topology.Topo[topology.Topo.Count - 1].Storage[0].TimeForWay.Add(Cons.LIFETIMEPACKET - packetNet[packetNet.IndexOf(topology.Topo[topology.Topo.Count - 1].Storage[0])].LifeTime);
					}
					packetNet[packetNet.IndexOf(topology.Topo[topology.Topo.Count - 1].Storage[0])].LifeTime = Cons.LIFETIMEPACKET + 1;
					topology.Topo[topology.Topo.Count - 1].SendPacket(topology.Topo[topology.Topo.Count - 1].Storage[0]);
				}


            }
            else
            {


                // Topo[i] has NodeID i, so DIVIDER selects that node; the steps match the branch
                // above.
                topology.Topo[Cons.DIVIDER].NodeStatus = NodeStatus.Send;
				if (topology.Topo[Cons.DIVIDER].Storage.Count == 0)
				{
					Console.WriteLine("Nothing to send!");
				}
				else
				{
					if (packetNet[packetNet.IndexOf(topology.Topo[Cons.DIVIDER].Storage[0])].PacketStatus == PacketStatus.StillAtNode)
					{

						if (topology.Topo[Cons.DIVIDER].Parrent[0].NodeID != 0)
                        {
							topology.Topo[Cons.DIVIDER].Storage[0].Way.Add(topology.Topo[Cons.DIVIDER].Parrent[0].NodeID);
						}
						topology.Topo[Cons.DIVIDER].Storage[0].TimeForWay.Add(Cons.LIFETIMEPACKET - packetNet[packetNet.IndexOf(topology.Topo[Cons.DIVIDER].Storage[0])].LifeTime);
					}
					packetNet[packetNet.IndexOf(topology.Topo[Cons.DIVIDER].Storage[0])].LifeTime = Cons.LIFETIMEPACKET + 1;
					topology.Topo[Cons.DIVIDER].SendPacket(topology.Topo[Cons.DIVIDER].Storage[0]);
				}

            }
           
        }
        /// <summary>
        /// Tallies statuses across packetNet; each packet has one of the four statuses, so the four
        /// counts sum to packetNet.Count.
        /// </summary>
        static Count CountPacket()
        {
            Count count = new Count();
            foreach (Packet item in packetNet)
            {
                if(item.PacketStatus == PacketStatus.Complete)
                count.CompletePacket++;
                if(item.PacketStatus == PacketStatus.DroppedByStorage)
                    count.DroppedPacketByStorage++;
                if (item.PacketStatus == PacketStatus.DroppedByTTL)
                    count.DroppedPacketByTTL++;
                if (item.PacketStatus == PacketStatus.StillAtNode)
                    count.StillAtNodePacket++;
            }
            count.TotalDroppedPacket = count.DroppedPacketByTTL + count.DroppedPacketByStorage;
            Console.WriteLine("Droped By TTL: " + count.DroppedPacketByTTL.ToString());
            Console.WriteLine("Droped By Storage: " + count.DroppedPacketByStorage.ToString());
            Console.WriteLine("Total Dropped packet: " + count.TotalDroppedPacket.ToString());
            
            Console.WriteLine("Completed packet: " + count.CompletePacket.ToString());
            Console.WriteLine("Packet still at node: " + count.StillAtNodePacket.ToString());
            Console.WriteLine("Total packet: " + packetNet.Count.ToString());

            // The float cast avoids integer division: 30 of 120 gives 0.25, and an empty packetNet
            // would give NaN.
            count.Performance = (float)count.CompletePacket / packetNet.Count;
            Console.WriteLine("Performance: " + count.Performance.ToString());


            return count;
        }


        /// <summary>
        /// Turns each non-zero node's summed waits into an average per completed packet, overwrites
        /// Latancy with it, and returns the total over all nodes. Node 0 adds 0, since Way never
        /// contains 0. It runs once per run, at the last slot, after all completions.
        /// </summary>
        static double CalculateLatancy(Topology topology)
        {
            foreach(Node node in topology.Topo)
            {
                if (node.NodeID != 0)
                {
                    if (node.TotalCompletePacket != 0)
                    {
                        node.Latancy = (node.Latancy) / node.TotalCompletePacket;
                        Console.WriteLine("Latancy of Node " + node.NodeID.ToString() + ": " + node.Latancy.ToString());
                    }
                    else
                    {
                        node.Latancy = 0;
                    }
                   
                }
            }
            double result;
            result = 0;
            foreach(Node node in topology.Topo)
            {
                result += node.Latancy;
            }
            return result;
        }

        static void FixTopo(Topology topology)
        {
            switch (topology.Topo.Count)
            {
                case 2:
                    topology.Topo[0].Location = new Point(10, 10);
                    topology.Topo[1].Location = new Point(0, 0);
                    break;
                case 3:
                    topology.Topo[0].Location = new Point(10, 10);
                    topology.Topo[1].Location = new Point(0, 0);
                    topology.Topo[2].Location = new Point(10, 0);
                    break;
                case 4:
                    topology.Topo[0].Location = new Point(10, 10);
                    topology.Topo[1].Location = new Point(0, 0);
                    topology.Topo[2].Location = new Point(10, 0);
                    topology.Topo[3].Location = new Point(20, 0);
                    break;
                case 5:
                    topology.Topo[0].Location = new Point(10, 10);
                    topology.Topo[1].Location = new Point(0, 0);
                    topology.Topo[2].Location = new Point(10, 0);
                    topology.Topo[3].Location = new Point(20, 0);
                    topology.Topo[4].Location = new Point(20, 10);
                    break;
                case 6:
                    topology.Topo[0].Location = new Point(10, 10);
                    topology.Topo[1].Location = new Point(0, 0);
                    topology.Topo[2].Location = new Point(10, 0);
                    topology.Topo[3].Location = new Point(20, 0);
                    topology.Topo[4].Location = new Point(20, 10);
                    topology.Topo[5].Location = new Point(20, 20);
                    break;
                case 7:
                    topology.Topo[0].Location = new Point(10, 10);
                    topology.Topo[1].Location = new Point(0, 0);
                    topology.Topo[2].Location = new Point(10, 0);
                    topology.Topo[3].Location = new Point(20, 0);
                    topology.Topo[4].Location = new Point(20, 10);
                    topology.Topo[5].Location = new Point(20, 20);
                    topology.Topo[6].Location = new Point(10, 20);
                    break;
                case 8:
                    topology.Topo[0].Location = new Point(10, 10);
                    topology.Topo[1].Location = new Point(0, 0);
                    topology.Topo[2].Location = new Point(10, 0);
                    topology.Topo[3].Location = new Point(20, 0);
                    topology.Topo[4].Location = new Point(20, 10);
                    topology.Topo[5].Location = new Point(20, 20);
                    topology.Topo[6].Location = new Point(10, 20);
                    topology.Topo[7].Location = new Point(0, 20);
                    break;
                case 9:
                    topology.Topo[0].Location = new Point(10, 10);
                    topology.Topo[1].Location = new Point(0, 0);
                    topology.Topo[2].Location = new Point(10, 0);
                    topology.Topo[3].Location = new Point(20, 0);
                    topology.Topo[4].Location = new Point(20, 10);
                    topology.Topo[5].Location = new Point(20, 20);
                    topology.Topo[6].Location = new Point(10, 20);
                    topology.Topo[7].Location = new Point(0, 20);
                    topology.Topo[8].Location = new Point(0, 10);
                    break;

            }
        }



    }
}
