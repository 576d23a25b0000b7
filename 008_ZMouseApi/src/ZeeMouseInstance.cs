using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ZMouseApi
{
    using HidSharp;

    using ZMouseApi.LowLevel;
    using ZMouseApi.Reports;
    using ZMouseApi.Results;
    using ZMouseConfig.Types;

    public class ZeeMouseInstance
    {
        #region [rgn] Constants (6)

        protected const int CommandTransactionTimeoutMilliseconds = 4000;
        public const int KinetisBootloaderPid = 0x0073;
        public const int KinetisBootloaderVid = 0x15A2;
        public const int TelbedexBootloaderPid = 0x0007;
        public const int TelbedexVid = 0x214E;
        public const int ZeePid = 0x0005;

        #endregion [rgn] Constants (6)

        #region [rgn] Fields (3)

        private bool _systemEventSubscribed;

        protected SemaphoreSlim CommandSemaphore;

        protected object RemovedLock;

        #endregion [rgn] Fields (3)

        #region [rgn] Properties (4)

        public bool MouseRemoved { get; protected set; }

        // ReSharper disable once MemberCanBePrivate.Global

        /// <summary>
        ///     lifecycleReportReader
        /// </summary>
        private ZeeReportReader ReportReader { get; }

        /// <summary>
        ///     Gets the mandatory low-level interface object.
        ///     <para />
        ///     Thread safety:
        ///     Managed access and lifecycle.
        ///     Thread-safe for single call, but multiple operations must be controlled.
        ///     <para />
        ///     Thread context:
        ///     All methods valid outside mouse callbacks.
        /// </summary>
        private ZeeDeviceLowLevel ZeeDeviceLowLevel { get; }

        // ReSharper disable once MemberCanBePrivate.Global
        public string SerialNumber => ZeeDeviceLowLevel.Device.SerialNumber;

        #endregion [rgn] Properties (4)

        #region [rgn] Constructors (1)

        /// <summary>
        ///     Constructs a ZeeMouse from a <see cref="ZeeDeviceLowLevel" />.
        /// </summary>
        /// <param name="zeeDeviceLowLevel">The ZeeDeviceLowLevel object.</param>
        private ZeeMouseInstance(ZeeDeviceLowLevel zeeDeviceLowLevel)
        {
            MouseRemoved = false;
            RemovedLock = new object();

            ZeeDeviceLowLevel = zeeDeviceLowLevel;

            var reportStream = ZeeDeviceLowLevel.Device.Open();
            reportStream.ReadTimeout = 1000;
            ReportReader = new ZeeReportReader(reportStream);
            ReportReader.ReadFailed += (sender, args) =>
            {
                lock (RemovedLock)
                {
                    if (!MouseRemoved)
                    {
                        MouseRemoved = true;

                        RaiseZeeMouseRemoved();
                    }
                }
            };

            CommandSemaphore = new SemaphoreSlim(1);
        }

        #endregion [rgn] Constructors (1)

        #region [rgn] Methods (14)

        /// <summary>
        ///     Close down whatever we can.
        ///     <para />
        ///     Thread context:
        ///     All methods valid outside callbacks.
        /// </summary>
        public void Close()
        {
            ZeeDeviceLowLevel?.Close();
            ReportReader?.Close();
        }

        /// <summary>
        ///     Find and create the first available ZeeMouseDevice.
        ///     <para />
        ///     Thread Context:
        ///     All post-construction ZeeMouseDevice methods valid outside async callbacks.
        /// </summary>
        /// <returns>The find result.</returns>
        public static async Task<ZeeMouseInstance> CreateFirstAvailableMouseOrDefault()
        {
            ZeeDeviceLowLevel zeeDeviceLowLevel = await ZeeDeviceLowLevel.CreateFirstAvailableZeeDeviceOrDefault();

            return zeeDeviceLowLevel == null ? null : new ZeeMouseInstance(zeeDeviceLowLevel);
        }

        /// <summary>
        ///     Report A data, whenever received.
        ///     Thread context:
        ///     All methods valid outside callbacks and from the callback.
        /// </summary>
        public event EventHandler<UserInputA> UserInputAArrived
        {
            add => ReportReader.UserInputAArrived += value;

            remove => ReportReader.UserInputAArrived -= value;
        }

        /// <summary>
        ///     Report B data, whenever received.
        ///     Thread context:
        ///     All methods valid outside callbacks and from the callback.
        /// </summary>
        public event EventHandler<UserInputB> UserInputBArrived
        {
            add => ReportReader.UserInputBArrived += value;

            remove => ReportReader.UserInputBArrived -= value;
        }

        private void ReportReaderOnSystemEventArrived(object o, SystemEvent systemEvent)
        {
            switch (systemEvent.Type)
            {
                case SystemEventTypeId.ProfileSelectRequest:
                    _ProfileSelect?.Invoke(this, new ProfileSelectParameters(systemEvent.Bytes));

                    break;

                case SystemEventTypeId.ProfileJumpRequest:
                    _ProfileJump?.Invoke(this, new ProfileJumpParameters(systemEvent.Bytes));

                    break;

                case SystemEventTypeId.CurrentProfileChange:
                    _CurrentProfileChange?.Invoke(this, new ProfileJumpParameters(systemEvent.Bytes));

                    break;
            }
        }

        private void TrySubscribeSystemEvent()
        {
            if (!_systemEventSubscribed)
            {
                _systemEventSubscribed = true;

                ReportReader.SystemEventArrived += ReportReaderOnSystemEventArrived;
            }
        }

        private void TryUnsubscribeSystemEvent()
        {
            if (_systemEventSubscribed && _ProfileJump == null && _ProfileSelect == null && _CurrentProfileChange == null)
                {
                    _systemEventSubscribed = false;

                    ReportReader.SystemEventArrived -= ReportReaderOnSystemEventArrived;
                }
        }

        private event EventHandler<ProfileJumpParameters> _CurrentProfileChange;

        public event EventHandler<ProfileJumpParameters> CurrentProfileChange
        {
            add
            {
                TrySubscribeSystemEvent();
                _CurrentProfileChange += value;
            }
            remove
            {
                _CurrentProfileChange -= value;
                TryUnsubscribeSystemEvent();
            }
        }

        private event EventHandler<ProfileJumpParameters> _ProfileJump;

        public event EventHandler<ProfileJumpParameters> ProfileJump
        {
            add
            {
                TrySubscribeSystemEvent();
                _ProfileJump += value;
            }
            remove
            {
                _ProfileJump -= value;
                TryUnsubscribeSystemEvent();
            }
        }

        private event EventHandler<ProfileSelectParameters> _ProfileSelect;

        public event EventHandler<ProfileSelectParameters> ProfileSelect
        {
            add
            {
                TrySubscribeSystemEvent();
                _ProfileSelect += value;
            }
            remove
            {
                _ProfileSelect -= value;
                TryUnsubscribeSystemEvent();
            }
        }

        /// <summary>
        ///     Report Debug Log strings, whenever available.
        ///     Thread context:
        ///     All methods valid outside callbacks and from the callback.
        /// </summary>
        public event EventHandler<DebugLogging> DebugLogArrived
        {
            add => ReportReader.DebugLogArrived += value;

            remove => ReportReader.DebugLogArrived -= value;
        }

        /// <summary>
        ///     Emitted when the mouse is removed or when ReadFailed or WriteFailed are emitted from the underlying
        ///     <see cref="HidStream" />.
        ///     Do not use the ZeePixie past receiving the first event.
        ///     <para />
        ///     Thread context:
        ///     All methods valid outside callbacks and from the callback.
        /// </summary>
        public event EventHandler ZeeMouseRemoved;

        private void RaiseZeeMouseRemoved()
        {
            ZeeMouseRemoved?.Invoke(null, System.EventArgs.Empty);
        }

        /// <summary>
        ///     Performs an Option command with a payload. Provides the data read from the mouse.
        ///     <para />
        ///     Thread Context:
        ///     Valid outside of callbacks.
        ///     Method blocks while running.
        ///     Event emitted in thread context of <see cref="Task"/> scheduler.
        /// </summary>
        /// <param name="command">The <see cref="SetOptionCommand" /> object to send to the mouse.</param>
        /// <returns>
        ///     A <see cref="CommandResult" /> containing a <see cref="GeneralControlResult" /> for the result type and a
        ///     <see cref="Exception" /> if present.
        /// </returns>
        public CommandResult SetOption(SetOptionCommand command)
        {
            var task = Task.Run(() => SetOptionAsync(command));
            task.ConfigureAwait(false);
            return task.Result;
        }

        public async Task<CommandResult> SetOptionAsync(SetOptionCommand command)
        {
            if (CommandSemaphore == null)
            {
                return new CommandResult {Result = GeneralControlResult.ClientInvalidState};
            }

            await CommandSemaphore.WaitAsync();

            var result = new CommandResult();
            var setOptionTaskCompletionSource = new TaskCompletionSource<CommandResult>();
            EventHandler continueHandler = null;
            EventHandler<GeneralControlResponse> responseHandler = null;
            Timer timeoutTimer = null;

            object returnHandledLock = new object();
            var returnHandled = false;

            void ReturnHandled(GeneralControlResult res, Exception except)
            {
                lock (returnHandledLock)
                {
                    if (!returnHandled)
                    {
                        returnHandled = true;

                        if (continueHandler != null)
                        {
                            ReportReader.GeneralControlContinueArrived -= continueHandler;
                        }

                        if (responseHandler != null)
                        {
                            ReportReader.GeneralControlResponseArrived -= responseHandler;
                        }

                        timeoutTimer?.Dispose();

                        CommandSemaphore.Release();

                        result.Result = res;
                        result.Exception = except;

                        setOptionTaskCompletionSource.SetResult(result);
                    }
                }
            }

            void TimeOutFunc(object s)
            {
                ReturnHandled(GeneralControlResult.ClientTimeout, null);
            }

            try
            {
                timeoutTimer = new Timer(TimeOutFunc, null, CommandTransactionTimeoutMilliseconds, Timeout.Infinite);

                continueHandler = async (sender, args) =>
                {
                    if (command.TryToIncrementSequenceNumberAndStepToNextData())
                    {
                        try
                        {
                            await ZeeDeviceLowLevel.SendOutPacketAsync(command);
                        }
                        catch (Exception e)
                        {
                            ReturnHandled(GeneralControlResult.ClientException, e);
                        }
                    }
                    else
                    {
                        ReturnHandled(GeneralControlResult.ClientProtocolError, null);
                    }
                };

                responseHandler = (sender, args) => ReturnHandled(
                    command.Flags.HasFlag(GeneralControlCommand.CommandFlags.More) ? GeneralControlResult.ClientProtocolError : args.ResponseId, null);

                ReportReader.GeneralControlContinueArrived += continueHandler;
                ReportReader.GeneralControlResponseArrived += responseHandler;
                ZeeDeviceLowLevel.SendOutPacket(command);
            }
            catch (Exception e)
            {
                ReturnHandled(GeneralControlResult.ClientException, e);
            }

            return await setOptionTaskCompletionSource.Task;
        }

        /// <summary>
        ///     Performs an Option command with a payload. Provides the data read from the mouse.
        ///     <para />
        ///     Thread Context:
        ///     Valid outside of callbacks.
        ///     Method blocks while running.
        ///     Event emitted in thread context of <see cref="Task"/> scheduler.
        /// </summary>
        /// <typeparam name="TResult">The derived <see cref="GetOptionResult" /> to return.</typeparam>
        /// <param name="command">The <see cref="GetOptionCommand" /> object to send to the mouse.</param>
        /// <returns>
        ///     A <see cref="GetOptionResult" /> containing a <see cref="GeneralControlResult" /> for the result type,
        ///     the data sent, and a <see cref="Exception" /> if present.
        /// </returns>
        public TResult GetOption<TResult>(GetOptionCommand command) where TResult : GetOptionResult
        {
            var task = Task.Run(() => GetOptionAsync<TResult>(command));
            task.ConfigureAwait(false);
            return task.Result;
        }

        public async Task<TResult> GetOptionAsync<TResult>(GetOptionCommand command) where TResult : GetOptionResult
        {
            TResult result = Activator.CreateInstance<TResult>();

            if (CommandSemaphore == null)
            {
                result.Result = GeneralControlResult.ClientInvalidState;
                return result;
            }

            await CommandSemaphore.WaitAsync();

            var getOptionTaskCompletionSource = new TaskCompletionSource<TResult>();
            var continuePacket = GeneralControlContinue.Create();
            var receivedData = new List<byte>();

            EventHandler<GeneralControlResponse> responseHandler = null;
            Timer timeoutTimer = null;

            object returnHandledLock = new object();
            var returnHandled = false;

            void ReturnHandled(GeneralControlResult res, Exception except)
            {
                lock (returnHandledLock)
                {
                    if (!returnHandled)
                    {
                        returnHandled = true;

                        if (responseHandler != null)
                        {
                            ReportReader.GeneralControlResponseArrived -= responseHandler;
                        }

                        timeoutTimer?.Dispose();

                        CommandSemaphore.Release();

                        result.Result = res;
                        result.DataPayload = receivedData;
                        result.Exception = except;

                        getOptionTaskCompletionSource.SetResult(result);
                    }
                }
            }

            void TimeOutFunc(object s)
            {
                ReturnHandled(GeneralControlResult.ClientTimeout, null);
            }

            timeoutTimer = new Timer(TimeOutFunc, null, CommandTransactionTimeoutMilliseconds, Timeout.Infinite);

            responseHandler = async (sender, args) =>
            {
                receivedData.AddRange(args.PayloadData());

                if (args.ResponseId != 0 || !args.MoreFlag)
                {
                    ReturnHandled(args.ResponseId, null);
                    return;
                }

                try
                {
                    await ZeeDeviceLowLevel.SendOutPacketAsync(continuePacket);
                }
                catch (Exception e)
                {
                    ReturnHandled(GeneralControlResult.ClientException, e);
                }
            };

            ReportReader.GeneralControlResponseArrived += responseHandler;

            try
            {
                await ZeeDeviceLowLevel.SendOutPacketAsync(command);
            }
            catch (Exception e)
            {
                ReturnHandled(GeneralControlResult.ClientException, e);
            }

            return await getOptionTaskCompletionSource.Task;
        }

        /// <summary>
        ///     Performs an Action command with or without a payload. Provides the data read.
        ///     <para />
        ///     Thread Context:
        ///     Valid outside of callbacks.
        ///     Method blocks while running.
        ///     Asynchronous callbacks occur in context of <see cref="Task"/> scheduler.
        /// </summary>
        /// <param name="command">The <see cref="ActionCommand" /> object to send to the mouse.</param>
        /// <returns>
        ///     A <see cref="CommandResult" /> containing a <see cref="GeneralControlResult" />
        /// and a <see cref="Exception" /> if present.
        /// </returns>
        public CommandResult Action(ActionCommand command)
        {
            var task = Task.Run(() => ActionAsync(command));
            task.ConfigureAwait(false);
            return task.Result;
        }

        public async Task<CommandResult> ActionAsync(ActionCommand command)
        {
            if (CommandSemaphore == null)
            {
                return new CommandResult {Result = GeneralControlResult.ClientInvalidState};
            }

            await CommandSemaphore.WaitAsync();

            var result = new CommandResult();
            var actionTaskCompletionSource = new TaskCompletionSource<CommandResult>();
            EventHandler<GeneralControlResponse> responseHandler = null;
            EventHandler continueHandler = null;
            Timer timeoutTimer = null;

            object returnHandledLock = new object();
            var returnHandled = false;

            void ReturnHandled(GeneralControlResult res, Exception except)
            {
                lock (returnHandledLock)
                {
                    if (!returnHandled)
                    {
                        returnHandled = true;

                        if (responseHandler != null)
                        {
                            ReportReader.GeneralControlResponseArrived -= responseHandler;
                            ReportReader.GeneralControlContinueArrived -= continueHandler;
                        }

                        timeoutTimer?.Dispose();

                        CommandSemaphore.Release();

                        result.Result = res;
                        result.Exception = except;

                        actionTaskCompletionSource.SetResult(result);
                    }
                }
            }

            void TimeOutFunc(object s)
            {
                ReturnHandled(GeneralControlResult.ClientTimeout, null);
            }

            try
            {
                timeoutTimer = new Timer(TimeOutFunc, null, CommandTransactionTimeoutMilliseconds, Timeout.Infinite);

                continueHandler = async (sender, args) =>
                {
                    if (command.TryToIncrementSequenceNumberAndStepToNextData())
                    {
                        try
                        {
                            await ZeeDeviceLowLevel.SendOutPacketAsync(command);
                        }
                        catch (Exception e)
                        {
                            ReturnHandled(GeneralControlResult.ClientException, e);
                        }
                    }
                    else
                    {
                        ReturnHandled(GeneralControlResult.ClientProtocolError, null);
                    }
                };

                responseHandler = (sender, args) => ReturnHandled(
                    command.Flags.HasFlag(GeneralControlCommand.CommandFlags.More) ? GeneralControlResult.ClientProtocolError : args.ResponseId, null);

                ReportReader.GeneralControlContinueArrived += continueHandler;
                ReportReader.GeneralControlResponseArrived += responseHandler;
                await ZeeDeviceLowLevel.SendOutPacketAsync(command);
            }
            catch (Exception e)
            {
                ReturnHandled(GeneralControlResult.ClientException, e);
            }

            return await actionTaskCompletionSource.Task;
        }

        public SystemInformation GetSystemInformation()
        {
            var result = new SystemInformation();
            ZeeDeviceLowLevel.OutStream.GetFeature(result.Bytes);
            return result;
        }

        public static IEnumerable<string> AllZeeProprietaryAddresses() { return ZeeDeviceLowLevel.AllZeeDeviceAddressesBySerialNumber().Values; }

        #endregion [rgn] Methods (14)
    }
}
