/*
 * Loops messages back to the same peer for offline play: each send queues the bytes, and each
 * receive returns the oldest queued message as the only player, or an empty one when the queue is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3.Network
{
    public class ConnectorForOffline : Connector
    {
        protected override bool SendData(int frame, byte[] data, int size)
        {
            if(data == null)
            {
                data = new byte[0];
            }

            // Copies the bytes because Connector reuses its send buffer.
            buffers.Enqueue(data.Take(size).ToArray());

            return true;
        }

        protected override bool ReceiveData(ref Player[] players)
        {
            players = new Player[1];
            players[0] = new Player();

            if (buffers.Count() > 0)
            {
                players[0].Data = buffers.Dequeue();
            }
            else
            {
                players[0].Data = new byte[0];
            }
            players[0].State = PlayerState.Normal;

            return true;
        }

        Queue<byte[]> buffers = new Queue<byte[]>();
    }
}
