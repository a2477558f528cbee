/*
 * Runs a networking library's client and listener against each other over loopback on one machine.
 * Open starts a listener on a random port and connects a client to it through a second listener.
 * Received payloads go into one queue per side, which the tests poll with WaitFor until they are
 * filled. The tests cover each delivery method, a payload larger than the MTU, ordering and close.
 * Dispose closes both connections, joins every listener thread and then closes each listener's
 * private socket through reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using PrideNor;
using Xunit;

namespace Ara.Tests
{
    public class PrideNorTests : IDisposable
    {
        /// <summary>
        /// Every listener Open creates, including ones whose StartListen threw, so that Dispose can
        /// close each socket.
        /// </summary>
        readonly List<PrideNorListener> listeners = new List<PrideNorListener>();
        /// <summary>
        /// Threads started through NewThread; both NewThread and Dispose take the lock before
        /// touching the list.
        /// </summary>
        readonly List<Thread> threads = new List<Thread>();
        /// <summary>
        /// Payloads the accepted connection receives, in arrival order; filled by OnRecive handlers
        /// and polled by the test through WaitFor.
        /// </summary>
        readonly ConcurrentQueue<byte[]> toServer = new ConcurrentQueue<byte[]>();
        readonly ConcurrentQueue<byte[]> toClient = new ConcurrentQueue<byte[]>();
        /// <summary>
        /// Set in OnAccept, so it stays null until the connection is accepted; Open waits for it.
        /// </summary>
        PrideNor.PrideNorClient server;
        PrideNor.PrideNorClient client;

        /// <summary>
        /// Given to each listener as its way to start threads; IsBackground keeps a thread that
        /// never ends from holding the process open.
        /// </summary>
        void NewThread(ThreadStart start)
        {
            var thread = new Thread(start) { IsBackground = true };
            lock (threads)
                threads.Add(thread);
            thread.Start();
        }

        /// <summary>
        /// Polls every 10 ms and fails the test once 5 seconds have passed without done() turning
        /// true.
        /// </summary>
        static void WaitFor(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(10);
            }
        }

        void Open(NetDeliveryMethod method)
        {
            int port = 0;
            // Loops until a port is bound: tries 0 to 9 swallow a SocketException and pick another
            // port, while on try 10 the filter is false and the exception ends the test.
            for (int tries = 0; port == 0; tries++)
            {
                var listener = new PrideNorListener(NewThread, Thread.Sleep);
                listeners.Add(listener);
                listener.OnAccept += c =>
                {
                    c.OnRecive += (_, bytes) => toServer.Enqueue(bytes);
                    server = c;
                };
                try
                {
                    // Next(20000, 60000) excludes its upper bound, so ports run from 20000 to
                    // 59999; the assignment leaves port nonzero once StartListen returns.
                    listener.StartListen(port = Random.Shared.Next(20000, 60000));
                }
                catch (SocketException) when (tries < 10)
                {
                    port = 0;
                }
            }
            // The client has its own listener, and so its own socket and threads.
            var clientSide = new PrideNorListener(NewThread, Thread.Sleep);
            listeners.Add(clientSide);
            client = clientSide.Connect("127.0.0.1", port, method);
            Assert.NotNull(client);
            client.OnRecive += (_, bytes) => toClient.Enqueue(bytes);
            WaitFor(() => server != null);
        }

        public void Dispose()
        {
            client?.Close();
            server?.Close();
            // Connections are closed first, then each thread gets up to 3000 ms to end before the
            // sockets are closed.
            lock (threads)
                threads.ForEach(t => t.Join(3000));
            // The listener keeps its socket private and has no Stop.
            FieldInfo sock = typeof(PrideNorListener).GetField("sock", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var listener in listeners)
                ((Socket)sock.GetValue(listener))?.Close();
        }

        [Theory]
        [InlineData(NetDeliveryMethod.Unreliable)]
        [InlineData(NetDeliveryMethod.UnreliableSequenced)]
        [InlineData(NetDeliveryMethod.ReliableUnordered)]
        [InlineData(NetDeliveryMethod.ReliableOrdered)]
        public void ServerAndClientExchangeMessages(NetDeliveryMethod method)
        {
            Open(method);
            client.Send(Encoding.UTF8.GetBytes("ping"));
            // Waits for the ping before sending the pong, so each direction is checked on its own.
            WaitFor(() => toServer.Count == 1);
            server.Send(Encoding.UTF8.GetBytes("pong"));
            WaitFor(() => toClient.Count == 1);
            Assert.Equal("ping", Encoding.UTF8.GetString(toServer.Single()));
            Assert.Equal("pong", Encoding.UTF8.GetString(toClient.Single()));
        }

        [Theory]
        [InlineData(NetDeliveryMethod.ReliableUnordered)]
        [InlineData(NetDeliveryMethod.ReliableOrdered)]
        public void MessageLargerThanMtuArrivesWhole(NetDeliveryMethod method)
        {
            Open(method);
            byte[] big = new byte[5000];
            // Seed 1 makes the 5000 bytes the same on every run.
            new Random(1).NextBytes(big);
            server.Send(big);
            WaitFor(() => toClient.Count == 1);
            Assert.Equal(big, toClient.Single());
        }

        [Fact]
        public void ReliableOrderedDeliversInOrderSent()
        {
            Open(NetDeliveryMethod.ReliableOrdered);
            for (int i = 0; i < 300; i++)
                client.Send(BitConverter.GetBytes(i));
            WaitFor(() => toServer.Count == 300);
            // Assert.Equal over sequences compares element by element, so any reordering of the
            // 300 integers fails.
            Assert.Equal(Enumerable.Range(0, 300), toServer.Select(b => BitConverter.ToInt32(b, 0)));
        }

        [Fact]
        public void CloseRaisesOnCloseAndThePeerLearnsOnItsNextSend()
        {
            Open(NetDeliveryMethod.ReliableOrdered);
            int clientClosed = 0, serverClosed = 0;
            client.OnClose += _ => clientClosed++;
            server.OnClose += _ => serverClosed++;
            client.Close();
            // Checked right after Close with no wait, so the closing side's OnClose is raised
            // synchronously.
            Assert.Equal(1, clientClosed);
            server.Send(new byte[] { 1 });
            WaitFor(() => serverClosed == 1);
            // The byte the server sent after the close never reaches the client's queue.
            Assert.Empty(toClient);
        }
    }
}
