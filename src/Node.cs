/*
 * Models one sensor node: its grid location, the neighbour and parent links that Topology sets,
 * and a first-in-first-out packet store. Packets enter through AddNewPacket and leave through
 * SendPacket to Parrent[0], or the two drop methods remove them. The drop methods also mark the
 * same packet object that packetNet holds. Program treats node 0 as the collector and empties its
 * store each slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Project_1
{
    class Node
    {
        int nodeID;
        Point location = new Point();
        List<Node> neibour = new List<Node>();
        /// <summary>
        /// Once AddParrent has run for a node, this holds exactly one entry; SendPacket uses
        /// Parrent[0].
        /// </summary>
        List<Node> parrent = new List<Node>();
        int hopCount;
        /// <summary>
        /// The capacity is only an initial allocation; the limit comes from the CHANNELSIZE checks
        /// in CheckNewPacket and SendPacket.
        /// </summary>
        List<Packet> storage = new List<Packet>(Cons.CHANNELSIZE);
        /// <summary>
        /// Non-zero children that share this node as their parent, filled by CheckDisputeChannel.
        /// </summary>
        List<Node> disputeChannel = new List<Node>();
        NodeStatus nodeStatus;
        double latancy;
        int totalCompletePacket;

        public int NodeID { get => nodeID; set => nodeID = value; }
        internal List<Node> Neibour { get => neibour; set => neibour = value; }
        internal List<Node> Parrent { get => parrent; set => parrent = value; }
        public int HopCount { get => hopCount; set => hopCount = value; }
        internal List<Node> DisputeChannel { get => disputeChannel; set => disputeChannel = value; }
        internal List<Packet> Storage { get => storage; set => storage = value; }
        internal Point Location { get => location; set => location = value; }
        internal NodeStatus NodeStatus { get => nodeStatus; set => nodeStatus = value; }
        public double Latancy { get => latancy; set => latancy = value; }
        public int TotalCompletePacket { get => totalCompletePacket; set => totalCompletePacket = value; }

        public Node()
        {
            nodeID = 0;
            location.XAxis = 0;
            location.YAxis = 0;
            hopCount = 0;
            nodeStatus = NodeStatus.Take;
            latancy = 0;
            totalCompletePacket = 0;
        }
        public void AddNewPacket()
        {
            // PACKETID is one global counter, so IDs run 1, 2, 3 and so on across all nodes; Main
            // resets it to 0 between runs.
            Cons.PACKETID++;
           
            Packet item = new Packet();
            item.PacketLocation = nodeID;
            item.PacketID = Cons.PACKETID;
            // The source node is the first Way entry, and Program.SendPacket appends later
            // holders.
            item.Way.Add(nodeID);
            storage.Add(item);
            Program.packetNet.Add(item);
          
        }
        public void DropPacketByTTL(Packet packet)
        {
            storage.Remove(packet);
            packet.PacketStatus = PacketStatus.DroppedByTTL;
            // Packet does not override Equals, so IndexOf finds this same object and the write
            // repeats the one above.
            Program.packetNet[Program.packetNet.IndexOf(packet)].PacketStatus = PacketStatus.DroppedByTTL;
            Console.WriteLine("Packet " + packet.PacketID.ToString() + " at Node " + packet.PacketLocation.ToString() + " was droped at TimeSlot " + Cons.TIMESLOT.ToString() + " because of time out " );
        }
        public void DropPacketByStorage(Packet packet)
        {
            storage.Remove(packet);
            Program.packetNet[Program.packetNet.IndexOf(packet)].PacketStatus = PacketStatus.DroppedByStorage;
            packet.PacketStatus = PacketStatus.DroppedByStorage;
            Console.WriteLine("Packet " + packet.PacketID.ToString() + " at Node " + packet.PacketLocation.ToString() + " was droped at TimeSlot " + Cons.TIMESLOT.ToString() + " because out of storage ");
        }
        public void SendPacket(Packet packet)
        {
            
            // The packet is dropped, not queued, when the parent already holds more than
            // CHANNELSIZE packets.
            if (parrent[0].storage.Count > Cons.CHANNELSIZE)
            {
                DropPacketByStorage(packet);
            }
            else
            {
                
                // Every caller passes Storage[0], so the packet moved is the head of the queue; it
                // leaves this store only after the log line has read it.
                parrent[0].storage.Add(storage[0]);
                // Lifetime restarts at the new holder, so the TTL limits the wait at each hop, not
                // the whole trip.
                packet.LifeTime = Cons.LIFETIMEPACKET;
                // PacketLocation names the node that now holds the packet.
                packet.PacketLocation = parrent[0].nodeID;
                Console.WriteLine("Packet " + storage[0].PacketID.ToString() + " was sent from " + nodeID.ToString() + " to " + parrent[0].nodeID.ToString() + "!");
                storage.RemoveAt(0);
            }

        }
    }
}
