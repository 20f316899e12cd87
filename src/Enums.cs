/*
 * Packet lifecycle states, and whether a node sends this slot.
 */
namespace Project_1
{
    enum PacketStatus
    {
        DroppedByTTL,
        DroppedByStorage,
        StillAtNode,
        Complete,
    }
    enum  NodeStatus
    {
        Send,
        Take,
    }
}
