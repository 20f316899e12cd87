/*
 * Holds one run's packet tallies, which CountPacket fills from the statuses in packetNet.
 * Performance is the completed share of all packets. A new Count starts with every field at 0, and
 * as a struct it is returned to the caller by value.
 */
namespace Project_1
{
internal struct Count
    {
        float performance;
        int droppedPacketByTTL;
        int droppedPacketByStorage;
        int totalDroppedPacket;
        int completePacket;
        int stillAtNodePacket;

        public float Performance { get => performance; set => performance = value; }
        public int DroppedPacketByTTL { get => droppedPacketByTTL; set => droppedPacketByTTL = value; }
        public int DroppedPacketByStorage { get => droppedPacketByStorage; set => droppedPacketByStorage = value; }
        public int TotalDroppedPacket { get => totalDroppedPacket; set => totalDroppedPacket = value; }
        public int CompletePacket { get => completePacket; set => completePacket = value; }
        public int StillAtNodePacket { get => stillAtNodePacket; set => stillAtNodePacket = value; }
    }
}
