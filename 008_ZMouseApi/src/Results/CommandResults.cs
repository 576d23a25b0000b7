using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZMouseApi.Results
{
    public class ForceCalibrationResult : GetOptionResult
    {
        private ForceCalibrationData _calibrationData = null;

        public ForceCalibrationData CalibrationData
        {
            get
            {
                if (_calibrationData == null)
                {
                    _calibrationData = ForceCalibrationData.FromBytes(DataPayload.ToArray());
                }
                return _calibrationData;
            }
        }
    }
    public class CommandResult
    {
        public Exception Exception { get; set; }
        public GeneralControlResult Result { get; set; }
    }

    public class LiftoffResult : GetOptionResult
    {
        public byte LiftoffHeight => DataPayload[0];
    }

    public class DpiResult : GetOptionResult
    {
        public ushort Dpi => BitConverter.ToUInt16(DataPayload.ToArray(), 0);
    }

    public class OverrideEnabledResult : GetOptionResult
    {
        public bool OverrideLedControl => DataPayload[0].ToBool();
    }
    public class ModeResult : GetOptionResult
    {
        public LedOverrideMode Mode => (LedOverrideMode)DataPayload[0];
    }

    public class ColorResult : GetOptionResult
    {
        public byte Red => DataPayload[0];
        public byte Green => DataPayload[1];
        public byte Blue => DataPayload[2];
    }
    public class ConfigDataResult : GetOptionResult
    {
    }

    public class ProfileIndexResult : GetOptionResult
    {
        public byte EnabledIndex => DataPayload[0];
    }

    public class ConfigDataInfoResult : GetOptionResult
    {
        public int MaxRamConfigSize => BitConverter.ToInt32(DataPayload.ToArray(), 0);
        public int MaxFlashConfigSize => BitConverter.ToInt32(DataPayload.ToArray(), 4);
    }

    public class GetOptionProfileJumpParametersResult : GetOptionResult
    {
        public ZMouseConfig.Types.ProfileJumpParameters ProfileJump => new ZMouseConfig.Types.ProfileJumpParameters(DataPayload.ToArray());
    }

    public class HidEnabledResult : GetOptionResult
    {
        public bool MouseEnabled => (DataPayload[0] & 0x01) != 0;
        public bool KeyboardEnabled => (DataPayload[0] & 0x02) != 0;
        public bool JoystickEnabled => (DataPayload[0] & 0x04) != 0;
    }

    public class InputEnabledResult: GetOptionResult
    {
        public bool InputAEnabled => (DataPayload[0] & 0x01) != 0;
        public bool InputBEnabled => (DataPayload[0] & 0x02) != 0;
    }

    public class SystemFeatureEnabledResult: GetOptionResult
    {
        public bool Enabled => DataPayload[0].ToBool();
    }

    public class GroupCountResult : GetOptionResult
    {
        public byte Count => DataPayload[0];
    }

    public class GroupDetailsResult : GetOptionResult
    {
        public byte GroupId => DataPayload[0];
        public byte OptionCount => DataPayload[1];
        public byte ActionCount => DataPayload[2];
        public string Name => Encoding.ASCII.GetString(DataPayload.Skip(3).TakeWhile(b => b != 0).ToArray());
    }

    public class OptionOrActionDetailsResult : GetOptionResult
    {
        public byte TargetId => DataPayload[0];
        public string Name => Encoding.ASCII.GetString(DataPayload.Skip(1).TakeWhile(b => b != 0).ToArray());

        public override string ToString()
        {
            return Name;
        }
    }
    public class GetOptionResult : CommandResult
    {
        public List<byte> DataPayload;

        public GetOptionResult()
        {
            DataPayload = new List<byte>();
        }
    }

    public class GetOptionByteResult : GetOptionResult
    {
        public byte PayloadValue => DataPayload[0];
    }

    public class GetOptionUshortResult : GetOptionResult
    {
        public ushort PayloadValue => BitConverter.ToUInt16(DataPayload.Take(2).ToArray(), 0);
    }

    public class GetOptionBoolResult : GetOptionResult
    {
        public bool PayloadValue => DataPayload[0].ToBool();
    }
}
