/*
 * Stand-in for the mouse itself (USB HID, VID 0x214E, PID 0x0005, proprietary interface 3), a
 * device these machines lack. It answers 008's protocol from its own state:
 *   - feature report 1: system information (firmware version and build id);
 *   - general control on output report 41, answered on input report 40: a command packet is
 *     [41, 1, command << 6 | group, target, sequence, flags | length, data...]; while the More flag
 *     (0x80) is set the mouse answers Continue [40, 3] and waits for the next packet. The answer is
 *     [40, 2, result, sequence, flags | length, payload...]; a payload longer than 59 bytes is sent
 *     in parts, each with More set until the host's Continue [41, 3] asks for the next;
 *   - get/set option on a table of options keyed by group and target (a few are read-only; the
 *     RAM user configuration must carry format version 2, its CRC-16/CCITT and fit in RAM; force
 *     calibration data is 28 bytes and answers a general failure once erased);
 *   - actions: reset (the mouse leaves the bus and comes back, RAM configuration reloaded from
 *     flash), user data reset, factory changeable data reset (erases the force calibration),
 *     clear the forced-reset flag, save RAM configuration to flash, load it back, IMU calibration;
 *   - user input reports A (20) and B (23) every 20 ms while enabled by option 5/10.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HidSharp;

namespace ZMouseDevice
{
    public class SimulatedMouse : HidDevice
    {
        private const byte InputReport = 40, OutputReport = 41, SystemInformationReport = 1;
        private const byte Command = 1, Response = 2, Continue = 3;
        private const byte Start = 0x40, More = 0x80;
        private const byte Success = 0, FailureGeneral = 1, FailureInvalidParameter = 3, FailureUnsupported = 4;
        private const int MaxConfigSize = 4096, MaxResponsePayload = 59;

        private static int Key(int group, int target) => group << 8 | target;
        private static readonly int CpuId = Key(1, 10), SerialNumberOption = Key(1, 15), ResetOccured = Key(1, 50), ResetInformation = Key(1, 60);
        private static readonly int InputEnable = Key(5, 10), RamConfig = Key(10, 1), FlashConfig = Key(10, 2), ConfigInfo = Key(10, 10);
        private static readonly int ForceCalibration = Key(25, 1);
        private static readonly int[] ReadOnly = { CpuId, ResetOccured, ResetInformation, FlashConfig, ConfigInfo };

        private readonly SimulatedDeviceList _list;
        private readonly object _sync = new object();
        private readonly List<SimulatedStream> _streams = new List<SimulatedStream>();
        private readonly Queue<byte[]> _responseParts = new Queue<byte[]>();
        private readonly Timer _inputTimer;
        private List<byte> _received;
        private byte _receivedCommand, _receivedTarget, _sequence;
        private ushort _time;

        /// <summary>Options by group and target; null is an option with no data (erased).</summary>
        private readonly Dictionary<int, byte[]> _options = new Dictionary<int, byte[]>
        {
            [Key(1, 1)] = new byte[] { 0 },
            [Key(1, 5)] = new byte[] { 0 },
            [CpuId] = Encoding.ASCII.GetBytes("SIMCPU0001"),
            [SerialNumberOption] = Encoding.ASCII.GetBytes("ZM0000042"),
            [ResetOccured] = new byte[] { 0 },
            [ResetInformation] = new byte[] { 1, 0, 0 },
            [Key(5, 1)] = new byte[] { 7 },
            [InputEnable] = new byte[] { 0 },
            [RamConfig] = new byte[0],
            [FlashConfig] = new byte[0],
            [ConfigInfo] = BitConverter.GetBytes(MaxConfigSize).Concat(BitConverter.GetBytes(MaxConfigSize)).ToArray(),
            [Key(15, 1)] = new byte[] { 2 },
            [Key(15, 3)] = BitConverter.GetBytes((ushort)800),
            [ForceCalibration] = Enumerable.Range(0, 14).SelectMany(i => BitConverter.GetBytes((ushort)(500 + 100 * i))).ToArray(),
        };

        public bool Plugged { get; internal set; } = true;

        /// <summary>The handles open on the mouse, as the host counts them.</summary>
        public int OpenStreamCount { get { lock (_sync) return _streams.Count; } }

        internal SimulatedMouse(SimulatedDeviceList list)
        {
            _list = list;
            _inputTimer = new Timer(_ => SendUserInput(), null, 20, 20);
        }

        public override string DevicePath => @"\\?\hid#vid_214e&pid_0005&mi_03#7&1a2b3c4d&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
        public override int VendorID => 0x214E;
        public override int ProductID => 0x0005;
        public override int ReleaseNumberBcd => 0x0100;
        public override int GetMaxInputReportLength() => 64;
        public override int GetMaxOutputReportLength() => 64;
        public override int GetMaxFeatureReportLength() => 64;
        public override string GetFileSystemName() => DevicePath;
        public override string GetFriendlyName() => "Z mouse (simulated)";

        public override string GetSerialNumber(GetStringFlags flags)
        {
            lock (_sync)
                return Encoding.ASCII.GetString(_options[SerialNumberOption]).TrimEnd('\0');
        }

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            lock (_sync)
            {
                if (!Plugged)
                    throw new IOException("The mouse is not connected.");
                var stream = new SimulatedStream(this);
                _streams.Add(stream);
                return stream;
            }
        }

        internal void Disconnect()
        {
            lock (_sync)
            {
                Plugged = false;
                _streams.ForEach(s => s.Gone());
                _streams.Clear();
                _received = null;
                _responseParts.Clear();
            }
        }

        internal void Detach(SimulatedStream stream)
        {
            lock (_sync)
                _streams.Remove(stream);
        }

        internal void GetFeature(SimulatedStream stream, byte[] buffer, int offset, int count)
        {
            lock (_sync)
            {
                if (!_streams.Contains(stream))
                    throw new IOException("The stream is closed or the mouse is gone.");
                if (buffer[offset] != SystemInformationReport)
                    throw new IOException($"No feature report {buffer[offset]}.");
                // Version 1, hardware variant 2 version 1, firmware 1.4, then a 16 byte build id.
                var report = new byte[] { SystemInformationReport, 1, 2, 1, 4, 1 }.Concat(Encoding.ASCII.GetBytes("ZMFW-000190-REL ")).ToArray();
                Array.Copy(report, 0, buffer, offset, Math.Min(count, report.Length));
            }
        }

        internal void Receive(SimulatedStream stream, byte[] packet)
        {
            lock (_sync)
            {
                if (!_streams.Contains(stream))
                    throw new IOException("The stream is closed or the mouse is gone.");
                if (packet.Length < 2 || packet[0] != OutputReport)
                    return;
                if (packet[1] == Continue)
                {
                    if (_responseParts.Count > 0)
                        Send(_responseParts.Dequeue());
                    return;
                }
                if (packet[1] != Command || packet.Length < 6)
                    return;

                var flags = packet[5] & (Start | More);
                var data = packet.Skip(6).Take(packet[5] & 0x3F);
                if ((flags & Start) != 0)
                {
                    _received = new List<byte>();
                    _receivedCommand = packet[2];
                    _receivedTarget = packet[3];
                }
                else if (_received == null || packet[2] != _receivedCommand || packet[3] != _receivedTarget || packet[4] != (byte)(_sequence + 1))
                {
                    _received = null;
                    Respond(FailureInvalidParameter, packet[4]);
                    return;
                }
                _sequence = packet[4];
                _received.AddRange(data);
                if ((flags & More) != 0)
                {
                    Send(new byte[] { InputReport, Continue });
                    return;
                }

                var received = _received.ToArray();
                _received = null;
                var key = Key(_receivedCommand & 0x3F, _receivedTarget);
                switch (_receivedCommand >> 6)
                {
                    case 0:
                        if (!_options.TryGetValue(key, out var value))
                            Respond(FailureUnsupported, _sequence);
                        else
                            Respond(value == null ? FailureGeneral : Success, _sequence, value);
                        break;
                    case 1:
                        Respond(SetOption(key, received), _sequence);
                        break;
                    case 2:
                        Respond(Action(key), _sequence);
                        break;
                    default:
                        Respond(FailureUnsupported, _sequence);
                        break;
                }
            }
        }

        private byte SetOption(int key, byte[] data)
        {
            if (!_options.ContainsKey(key))
                return FailureUnsupported;
            if (ReadOnly.Contains(key) || (key == ForceCalibration && data.Length != 28) || (key == RamConfig && !IsValidConfiguration(data)))
                return FailureInvalidParameter;
            _options[key] = data;
            return Success;
        }

        /// <summary>The user configuration: format version, CRC-16/CCITT of the rest, the rest.</summary>
        private static bool IsValidConfiguration(byte[] data)
        {
            return data.Length >= 4 && data.Length <= MaxConfigSize && BitConverter.ToUInt16(data, 0) == 2
                   && BitConverter.ToUInt16(data, 2) == NBit.Crc.Crc16Ccitt.Compute(data.Skip(4).ToArray());
        }

        private byte Action(int key)
        {
            if (key == Key(1, 2))
                Task.Run(Reset);
            else if (key == Key(1, 30))
                _options[RamConfig] = _options[FlashConfig] = new byte[0];
            else if (key == Key(1, 35))
                _options[ForceCalibration] = null;
            else if (key == Key(1, 50))
                _options[ResetOccured] = new byte[] { 0 };
            else if (key == Key(10, 1))
                _options[FlashConfig] = _options[RamConfig];
            else if (key == Key(10, 2))
                _options[RamConfig] = _options[FlashConfig];
            else if (key != Key(20, 1))
                return FailureUnsupported;
            return Success;
        }

        /// <summary>The mouse answers first, leaves the bus, restarts from flash and comes back.</summary>
        private async Task Reset()
        {
            await Task.Delay(50);
            _list.Unplug();
            lock (_sync)
            {
                _options[RamConfig] = _options[FlashConfig];
                _options[InputEnable] = new byte[] { 0 };
                _options[ResetInformation] = new byte[] { 2, 0, 0 };
            }
            await Task.Delay(300);
            _list.Plug();
        }

        private void Respond(byte result, byte sequence, byte[] payload = null)
        {
            payload = payload ?? new byte[0];
            var parts = Math.Max(1, (payload.Length + MaxResponsePayload - 1) / MaxResponsePayload);
            for (var i = 0; i < parts; i++)
            {
                var part = payload.Skip(i * MaxResponsePayload).Take(MaxResponsePayload).ToArray();
                var flags = (i == 0 ? Start : 0) | (i < parts - 1 ? More : 0);
                var report = new byte[] { InputReport, Response, result, (byte)(sequence + i), (byte)(flags | part.Length) }.Concat(part).ToArray();
                if (i == 0)
                    Send(report);
                else
                    _responseParts.Enqueue(report);
            }
        }

        private void SendUserInput()
        {
            lock (_sync)
            {
                var enabled = _options[InputEnable][0];
                _time++;
                if ((enabled & 1) != 0)
                {
                    // No buttons, no movement; the force sensors read their 0g calibration values.
                    var forces = _options[ForceCalibration]?.Take(4) ?? new byte[4];
                    Send(new byte[] { 20, 0, 0, 0, 0, 0, 0, 0 }.Concat(forces).ToArray());
                }
                if ((enabled & 2) != 0)
                {
                    // At rest: gyro and orientation zero, 1 g (4096) on the Z axis.
                    var report = new byte[37];
                    report[0] = 23;
                    BitConverter.GetBytes((short)4096).CopyTo(report, 11);
                    BitConverter.GetBytes(_time).CopyTo(report, 35);
                    Send(report);
                }
            }
        }

        private void Send(byte[] report)
        {
            var padded = new byte[64];
            report.CopyTo(padded, 0);
            _streams.ForEach(s => s.Deliver(padded));
        }
    }

    /// <summary>
    /// One open handle on the simulated mouse; each gets its own copy of every input report and, like
    /// the system's HID buffer, keeps at most 32 unread ones (later reports are dropped).
    /// </summary>
    internal sealed class SimulatedStream : HidStream
    {
        private readonly SimulatedMouse _mouse;
        private readonly BlockingCollection<byte[]> _reports = new BlockingCollection<byte[]>(32);

        internal SimulatedStream(SimulatedMouse mouse) : base(mouse)
        {
            _mouse = mouse;
            ReadTimeout = WriteTimeout = 3000;
        }

        public override int ReadTimeout { get; set; }
        public override int WriteTimeout { get; set; }

        internal void Deliver(byte[] report) => _reports.TryAdd(report);

        internal void Gone() => _reports.CompleteAdding();

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (!_reports.TryTake(out var report, ReadTimeout))
            {
                if (_reports.IsCompleted)
                    throw new IOException("The mouse is gone or the stream is closed.");
                throw new TimeoutException();
            }
            var length = Math.Min(count, report.Length);
            Array.Copy(report, 0, buffer, offset, length);
            return length;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _mouse.Receive(this, buffer.Skip(offset).Take(count).ToArray());
        }

        public override void GetFeature(byte[] buffer, int offset, int count)
        {
            _mouse.GetFeature(this, buffer, offset, count);
        }

        public override void SetFeature(byte[] buffer, int offset, int count)
        {
            throw new IOException("The mouse has no writable feature report.");
        }

        protected override void Dispose(bool disposing)
        {
            _mouse.Detach(this);
            Gone();
            base.Dispose(disposing);
        }
    }
}
