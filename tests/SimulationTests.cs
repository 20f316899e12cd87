/*
 * Tests for a packet-network simulation. One test runs the built program as a child process and
 * checks the three sweep files it writes. The other tests build a Topology in memory and call
 * Program's private static steps by reflection. Cons and Program.packetNet are static and shared
 * by all tests, so Reset puts back the constants they rely on. Chain builds a line of nodes whose
 * parents are fixed, with no placement and no neighbours.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Project_1.Tests
{
    // One class, so the tests that share Cons and Program.packetNet never run in parallel.
    public class SimulationTests
    {
        [Fact]
        public void MainWritesOneConsistentLinePerRunOfEachSweep()
        {
            // Each run gets its own working directory for the output files; it is deleted only
            // when every assertion passes.
            string dir = Directory.CreateTempSubdirectory().FullName;
            // Started as its own process with input redirected, so Console.ReadKey never waits
            // on a terminal; there it throws InvalidOperationException, the one failure allowed.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"");
            start.WorkingDirectory = dir;
            start.RedirectStandardInput = start.RedirectStandardOutput = start.RedirectStandardError = true;
            using (Process program = Process.Start(start))
            {
                program.StandardInput.Close();
                // Standard output is drained in the background, so the child cannot block on a
                // full pipe while standard error is read to the end.
                program.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
                string error = program.StandardError.ReadToEnd();
                program.WaitForExit();
                if (program.ExitCode != 0)
                {
                    // The message must show the exception thrown inside ReadKey as called from
                    // Main, not from anywhere else.
                    Assert.Matches(@"^Unhandled exception\. System\.InvalidOperationException: [^\n]*(\s+at System\.Console(Pal)?\.ReadKey\(.*)+\s+at Project_1\.Program\.Main\(", error);
                }
            }

            // Each file is paired with the number of lines, one per run, that its sweep must
            // write.
            foreach ((string file, int runs) in new[] { ("GENERATEPACKETRATIO.txt", 101), ("TTL.txt", 16), ("Queuesize.txt", 17) })
            {
                string[] lines = File.ReadAllLines(Path.Combine(dir, file));
                Assert.Equal(runs, lines.Length);
                foreach (string line in lines)
                {
                    string[] field = line.Split('\t');
                    Assert.Equal(8, field.Length);
                    // The six integers are fields 2 to 7, and field 1 is not checked. For example,
                    // 2 3 5 4 1 10 passes: 2+3=5, 4+5+1=10, and field 0 must parse to exactly
                    // 0.4f.
                    int[] count = field.Skip(2).Select(int.Parse).ToArray();
                    Assert.Equal(count[0] + count[1], count[2]);
                    Assert.Equal(count[5], count[3] + count[2] + count[4]);
                    Assert.Equal((float)count[3] / count[5], float.Parse(field[0]));
                }
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TopologyLinksNodesInRangeAndGivesEachOneParentAHopCloser()
        {
            Reset();
            Topology topology = new Topology();
            // Neighbours need every node placed first. Hop counts must come before parents, since
            // each parent is checked to be one hop closer, and dispute channels need the parents.
            topology.AddNewTopo(Cons.NUMNODE);
            foreach (Node node in topology.Topo)
            {
                topology.AddNeibour(node);
            }
            topology.SortTopoNodeAndCalculateHopCount();
            foreach (Node node in topology.Topo)
            {
                topology.AddParrent(node);
            }
            topology.CheckDisputeChannel();

            List<Node> nodes = topology.Topo;
            // Nine distinct points, all multiples of 10 up to 20, means each of the nine 3x3 grid
            // points is used exactly once.
            Assert.Equal(9, nodes.Select(n => (n.Location.XAxis, n.Location.YAxis)).Distinct().Count());
            Assert.All(nodes, n => Assert.True(n.Location.XAxis % 10 == 0 && n.Location.YAxis % 10 == 0 && n.Location.XAxis <= 20 && n.Location.YAxis <= 20));
            foreach (Node a in nodes)
            {
                foreach (Node b in nodes)
                {
                    int dx = a.Location.XAxis - b.Location.XAxis, dy = a.Location.YAxis - b.Location.YAxis;
                    // With spacing 10 and range 15, side neighbours (100 ≤ 225) and diagonal ones
                    // (200 ≤ 225) are linked. Points 20 apart (400) are not.
                    Assert.Equal(a != b && dx * dx + dy * dy <= 15 * 15, a.Neibour.Contains(b));
                }
            }

            // A breadth-first search from nodes[0] gives the expected hop count of every node for
            // comparison.
            Dictionary<Node, int> hops = new Dictionary<Node, int> { [nodes[0]] = 0 };
            Queue<Node> queue = new Queue<Node>(new[] { nodes[0] });
            while (queue.Count > 0)
            {
                Node v = queue.Dequeue();
                foreach (Node t in v.Neibour.Where(t => !hops.ContainsKey(t)))
                {
                    hops[t] = hops[v] + 1;
                    queue.Enqueue(t);
                }
            }
            foreach (Node node in nodes)
            {
                Assert.Equal(hops[node], node.HopCount);
                Node parent = Assert.Single(node.Parrent);
                if (node.NodeID == 0)
                {
                    Assert.Same(node, parent);
                }
                else
                {
                    Assert.Contains(parent, node.Neibour);
                    Assert.Equal(node.HopCount - 1, parent.HopCount);
                }
                List<Node> children = nodes.Where(n => n.NodeID != 0 && n.Parrent[0] == node).ToList();
                // A node's DisputeChannel must list its children in Topo order when it has two or
                // more, and must be empty otherwise.
                Assert.Equal(children.Count > 1 ? children : new List<Node>(), node.DisputeChannel);
            }

            // Three children of one parent are all contending, not only the first pair.
            Topology star = Chain(4);
            // Node 0 keeps itself as parent, yet the expected list leaves it out.
            star.Topo.ForEach(n => n.Parrent[0] = star.Topo[0]);
            star.CheckDisputeChannel();
            Assert.Equal(new[] { 1, 2, 3 }, star.Topo[0].DisputeChannel.Select(n => n.NodeID));

            // The last node is placed at random too, not always on the last grid point (20, 20).
            Assert.Contains(Enumerable.Range(0, 20).Select(_ => new Topology()), t =>
            {
                t.AddNewTopo(Cons.NUMNODE);
                return t.Topo[8].Location.XAxis + t.Topo[8].Location.YAxis != 40;
            });
        }

        [Fact]
        public void SentPacketIsHeldAndDroppedByTtlAtTheParentUnlessTheParentIsOverChannelSize()
        {
            Reset();
            // With a channel size of 1, the parent holds the forwarded packet plus one of its own
            // before the next send.
            Cons.CHANNELSIZE = 1;
            Topology topology = Chain(3);
            Node sender = topology.Topo[2], parent = topology.Topo[1];
            sender.AddNewPacket();
            Packet packet = sender.Storage[0];

            sender.SendPacket(packet);
            Assert.Same(packet, Assert.Single(parent.Storage));
            Assert.Equal(parent.NodeID, packet.PacketLocation);

            parent.AddNewPacket();
            sender.AddNewPacket();
            Packet overflow = sender.Storage[0];
            // The rejected packet still leaves the sender's storage and is marked as dropped by
            // storage.
            sender.SendPacket(overflow);
            Assert.Empty(sender.Storage);
            Assert.Equal(PacketStatus.DroppedByStorage, overflow.PacketStatus);

            // A lifetime of zero makes the packet expire at the parent on the TTL check.
            packet.LifeTime = 0;
            Call("CheckDroppedPacketByTTL", topology);
            Assert.DoesNotContain(packet, parent.Storage);
            Assert.Equal(PacketStatus.DroppedByTTL, packet.PacketStatus);
        }

        [Fact]
        public void CompletedPacketCreditsTheSlotsWaitedToEachNodeOnItsWay()
        {
            Reset();
            // NUMNODE is set to match the three-node chain.
            Cons.NUMNODE = 3;
            Topology topology = Chain(3);
            topology.Topo[2].AddNewPacket();
            Packet packet = topology.Topo[2].Storage[0];

            // The expected latencies match LIFETIMEPACKET minus LifeTime at each send: 10−7=3 for
            // node 2 and 10−8=2 for node 1. Node 0 never sends and stays at 0.
            packet.LifeTime = Cons.LIFETIMEPACKET - 3;
            Cons.TIMESLOT = 3; // the last node, 2, sends to 1
            Call("SendPacket", topology);
            packet.LifeTime = Cons.LIFETIMEPACKET - 2;
            Cons.TIMESLOT = 4; // node 1 sends to 0
            Call("SendPacket", topology);
            Call("CompletePacket", topology);

            Assert.Equal(new[] { 0.0, 2, 3 }, topology.Topo.Select(n => n.Latancy));
        }

        /// <summary>
        /// Restores a 3x3 grid with spacing 10 and range 15 and clears packetNet, because other
        /// tests change these static values.
        /// </summary>
        static void Reset()
        {
            Cons.NODEDISTANCE = 10;
            Cons.COMMUNICATIONRANGE = 15;
            Cons.CHANNELSIZE = 4;
            Cons.TIMESLOT = 0;
            Cons.GRIDWIDTH = 3;
            Cons.GRIDHEIGHT = 3;
            Cons.LIFETIMEPACKET = 10;
            Cons.NUMNODE = 9;
            Program.packetNet.Clear();
        }

        // Node i has node i - 1 as its parent; node 0 is its own.
        static Topology Chain(int count)
        {
            Topology topology = new Topology();
            for (int i = 0; i < count; i++)
            {
                Node node = new Node();
                node.NodeID = i;
                // Chain sets only parents, so the nodes have no location and no neighbours.
                node.Parrent.Add(i == 0 ? node : topology.Topo[i - 1]);
                topology.Topo.Add(node);
            }
            return topology;
        }

        static void Call(string method, Topology topology)
        {
            // The target is null because the steps are static. An exception thrown by a step
            // arrives wrapped in TargetInvocationException.
            typeof(Program).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { topology });
        }
    }
}
