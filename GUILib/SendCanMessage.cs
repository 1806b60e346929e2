using System.Threading;
using CANLib;

namespace GUILib
{
    public delegate void SendStoppedDelegate(SendCanMessage message);

    /// <summary>
    /// One frame of the Send tab and its sending: Burst copies of the frame each time, once when
    /// Intervall is 0, else every Intervall milliseconds until StopSend. The copies go out
    /// through the protocol engine, which splits long messages into transport frames.
    /// </summary>
    public class SendCanMessage : CanMessageData
    {
        private readonly object _wait = new object();
        private volatile bool _stop;

        public SendCanMessage(IProtocolEngine protocolEngine)
            : this(protocolEngine, new SendCanMessage[1])
        {
        }

        // A device that fails to send a copy stops the sending of its message.
        private SendCanMessage(IProtocolEngine protocolEngine, SendCanMessage[] self)
            : base(() => self[0].StopSend())
        {
            self[0] = this;
            ProtocolEngine = protocolEngine;
            Burst = 1;
            TXRX = "Tx";
        }

        public IProtocolEngine ProtocolEngine { get; private set; }

        /// <summary>
        /// Period in milliseconds; 0 sends once.
        /// </summary>
        public int Intervall { get; set; }
        public int Burst { get; set; }
        public string Comments { get; set; }
        public bool SendingActivated { get; private set; }

        /// <summary>
        /// Starts sending on a thread of its own. stopped is called on the starting thread's
        /// synchronization context when the sending ends.
        /// </summary>
        public void StartSend(SendStoppedDelegate stopped, NewCanMsgDelegate sendFrame)
        {
            if (SendingActivated)
                return;
            SendingActivated = true;
            _stop = false;
            SynchronizationContext context = SynchronizationContext.Current;
            Thread thread = new Thread(() =>
            {
                try
                {
                    SendLoop(sendFrame);
                }
                finally
                {
                    SendingActivated = false;
                    if (stopped != null && context != null)
                        context.Post(state => stopped(this), null);
                    else if (stopped != null)
                        stopped(this);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void SendLoop(NewCanMsgDelegate sendFrame)
        {
            if (sendFrame == null)
                return;
            while (!_stop)
            {
                for (int i = 0; i < Burst && !_stop; i++)
                    ProtocolEngine.Send(new CanMessageData(this), sendFrame);
                if (Intervall <= 0)
                    return;
                lock (_wait)
                {
                    if (!_stop)
                        Monitor.Wait(_wait, Intervall);
                }
            }
        }

        public void StopSend()
        {
            lock (_wait)
            {
                _stop = true;
                Monitor.PulseAll(_wait);
            }
        }
    }
}
