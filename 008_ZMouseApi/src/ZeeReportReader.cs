/*
 * Runs a background loop that reads 64-byte reports from the given HID stream, picks a handler by
 * the report's first byte (and by its second byte for the three general-control ids), and raises
 * the matching event. Every event is raised on its own thread-pool task, so the read loop never
 * waits on subscribers. Read errors raise ReadFailed and pause before the next try. Close sets the
 * shared cancellation source, which closes the stream, so a pending read ends and the loop stops.
 */
using HidSharp;
using log4net;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ZMouseApi.Reports;

namespace ZMouseApi
{
    /// <summary>
    /// Reads reports from a Zee device and raises an event for each one
    /// </summary>
    internal class ZeeReportReader
    {
        /// <summary>
        /// CancellationTokenSource for stopping the reports task
        /// </summary>
        protected CancellationTokenSource CancellationTokenSource;

        public ZeeReportReader(HidStream readStream)
        {
            // An infinite timeout makes Read block until a report arrives, so the loop does not
            // spin on timeouts; failures reach the catch instead.
            readStream.ReadTimeout = Timeout.Infinite;
            CancellationTokenSource = new CancellationTokenSource();
            CancellationTokenSource.Token.Register(readStream.Close);

            Task.Run(async () =>
            {
                // Cancellation is checked between reads; Close closes the stream, so a pending
                // Read throws and the loop ends.
                while (!CancellationTokenSource.IsCancellationRequested)
                    await ReadAReport();

                readStream.Close();
            }, CancellationTokenSource.Token);

            async Task ReadAReport()
            {
                // A fresh array is needed for every read because handlers run on other tasks and
                // keep this array, so a shared buffer could be overwritten under them.
                var report = new byte[64];

                try
                {
                    readStream.Read(report);

                    // Byte 0 holds the report id that selects the event.
                    switch ((ZeeReportId)report[0])
                    {
                        case ZeeReportId.SystemEvent:
                            RaiseSystemEventArrived(report);
                            break;

                        case ZeeReportId.DebugLogging:
                            RaiseDebugLogArrived(report);
                            break;

                        case ZeeReportId.UserInputA:
                            RaiseUserInputAArrived(report);
                            break;

                        case ZeeReportId.UserInputB:
                            RaiseUserInputBArrived(report);
                            break;

                        case ZeeReportId.GeneralControlInput:
                        case ZeeReportId.GeneralControlOutput:
                        case ZeeReportId.GeneralControlFeature:
                            // For the general-control ids, byte 1 holds the packet type, which
                            // splits responses from continue signals.
                            switch ((CommandPacketType)report[1])
                            {
                                case CommandPacketType.Response:
                                    RaiseGeneralControlResponseArrived(report);
                                    break;

                                case CommandPacketType.Continue:
                                    RaiseGeneralControlContinueArrived();
                                    break;

                                default:
                                    Log.Error($"Bad GeneralControl report - Unknown type {report[1]}");
                                    break;
                            }
                            break;

                        default:
                            Log.Error($"Bad Report - Unknown type {report[0]}");
                            break;
                    }
                }
                catch
                {
                    // Any exception from Read or the dispatch lands here; the Read that Close ends
                    // is no failure. The one-second delay keeps a failing device from being retried
                    // in a tight loop, so ReadFailed fires about once a second until Close is called.
                    if (CancellationTokenSource.IsCancellationRequested)
                        return;
                    RaiseReadFailed();
                    await Task.Delay(1000);
                }
            }

        }

        public event EventHandler<DebugLogging> DebugLogArrived;

        public event EventHandler GeneralControlContinueArrived;

        public event EventHandler<GeneralControlResponse> GeneralControlResponseArrived;

        public event EventHandler ReadFailed;

        public event EventHandler<UserInputA> UserInputAArrived;

        public event EventHandler<UserInputB> UserInputBArrived;

        public event EventHandler<SystemEvent> SystemEventArrived;

        public void Close()
        {
            // Cancelling closes the stream, which ends a pending read.
            CancellationTokenSource.Cancel();
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected void RaiseSystemEventArrived(Byte[] report)
        {
            // Because each event runs on its own task, handlers for consecutive reports may run
            // out of order or at the same time. Exceptions from handlers or report constructors
            // stay in that task and never reach the read loop.
            Task.Run(() => SystemEventArrived?.Invoke(this, new SystemEvent(report)));
        }

        protected void RaiseUserInputAArrived(Byte[] report)
        {
            Task.Run(() => UserInputAArrived?.Invoke(this, new UserInputA(report)));
        }

        protected void RaiseUserInputBArrived(Byte[] report)
        {
            Task.Run(() => UserInputBArrived?.Invoke(this, new UserInputB(report)));
        }

        protected void RaiseDebugLogArrived(Byte[] report)
        {
            Task.Run(() => DebugLogArrived?.Invoke(this, new DebugLogging(report)));
        }

        protected void RaiseGeneralControlResponseArrived(Byte[] report)
        {
            Task.Run(() => GeneralControlResponseArrived?.Invoke(this, GeneralControlResponse.Create(report)));
        }

        protected void RaiseGeneralControlContinueArrived()
        {
            Task.Run(() => GeneralControlContinueArrived?.Invoke(this, EventArgs.Empty));
        }

        private void RaiseReadFailed()
        {
            Task.Run(() => ReadFailed?.Invoke(this, EventArgs.Empty));
        }
    }
}
