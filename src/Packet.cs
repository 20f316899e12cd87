/*
 * Represents one packet, held by reference in both its holding node's Storage and
 * Program.packetNet, so status and lifetime changes made through either one are seen by both. Way
 * and TimeForWay record the path and the waits at each hop, and CompletePacket reads them.
 */
using System.Collections.Generic;

namespace Project_1
{
    class Packet
    {
        int packetID;
        object data;
        int lifeTime;
        static double dropPacketRatio;
        PacketStatus packetStatus;
        int packetLocation; 
        /// <summary>
        /// Way holds the source and each later holder except node 0; TimeForWay holds the slots
        /// waited at each.
        /// </summary>
        List<int> way = new List<int>();
        List<int> timeForWay = new List<int>();

        public int PacketID { get => packetID; set => packetID = value; }
        public object Data { get => data; set => data = value; }
        public int LifeTime { get => lifeTime; set => lifeTime = value; }
        public static double DropPacketRatio { get => dropPacketRatio; set => dropPacketRatio = value; }
        public int PacketLocation { get => packetLocation; set => packetLocation = value; }
        internal PacketStatus PacketStatus { get => packetStatus; set => packetStatus = value; }
        internal List<int> Way { get => way; set => way = value; }
        internal List<int> TimeForWay { get => timeForWay; set => timeForWay = value; }

        public Packet()
        {
            this.PacketID = 0;
            this.Data = null;
            LifeTime = Cons.LIFETIMEPACKET;
            // The field is static, so every new packet overwrites this one shared value.
            DropPacketRatio = Cons.NATUREDROPPACKETRATIO;
            packetStatus = PacketStatus.StillAtNode;
        }
        
       
    }
}
