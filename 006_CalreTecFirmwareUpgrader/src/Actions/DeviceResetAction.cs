/*
 * Sends a reset request to the CFU device behind an injected composite device, optionally with a
 * boot address and memory type taken from command-line style arguments. ArgsValidationRule parses
 * the options into the Address and MemoryType properties. PerformAsyncInternal later builds the
 * request from whatever those properties hold, so the options take effect through validation. A
 * sequence with no composite device is rejected with NotSupportedCfuException; there is no
 * fallback to a standalone device entry.
 */
using System;
using System.Composition;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CalreTec.Actions;
using CalreTec.FirmwareUpgrader.Devices.CFUDevices;
using CalreTec.FirmwareUpgrader.Devices.Composite;
using CalreTec.IO.Ports.SP;
using CalreTec.IO.Ports.SP.CommonStructs;
using CalreTec.Platforms;
using CommandLine;
using MvvmValidation;
using DeviceResetRequest = CalreTec.IO.Ports.SP.CommonStructs.DeviceResetRequest;
using CommonStructs = CalreTec.IO.Ports.SP.CommonStructs;

namespace CalreTec.FirmwareUpgrader.Actions
{
    [Serializable]
    [Export(typeof(IArgumentsAction))]
    [ExportMetadata("Name", "Device Reset")]
    [ExportMetadata("Type", typeof(DeviceResetAction))]
    public class DeviceResetAction : ArgumentsActionBase
    {
        public override string Name => ActionName;
        private const string ActionName = "Device Reset";

        public DeviceResetAction()
        {
            ArgumentsStruct = new LocalOptions();
            OnObjectCreated();
        }

        protected override async Task<object> PerformAsyncInternal(object Object, CancellationToken token)
        {
            CfuDeviceBase cfuDevice = null;

            // Only the composite device key is accepted here, unlike the shutdown action, which
            // also takes a standalone CfuDeviceBase entry.
            if (SequentiallyInjectedObjects.ContainsKey("CompositeDevice"))
            {
                var compdevice = (CompositeDevice) SequentiallyInjectedObjects["CompositeDevice"].Get();
                if (compdevice != null) cfuDevice = (CfuDeviceBase)compdevice.Model;
            }
            else
            {
                throw new NotSupportedCfuException("HERE");
            }

            // With no options set this sends Address 0 and a MemoryType of -1.
            DeviceResetRequest request = new DeviceResetRequest() { Address = Address, Memory = MemoryType };
            await cfuDevice.Port.WriteAsync(request);

            return Object;
        }

        /// <summary>
        /// XmlIgnore keeps these two values out of XML serialization, so they are rebuilt from Args
        /// on each validation run instead of being saved.
        /// </summary>
        [XmlIgnore]
        public int Address { get; set; }
        [XmlIgnore]
        public CommonStructs.MemoryType MemoryType { get; set;  }

        protected override async Task<RuleResult> ArgsValidationRule()
        {
            // Without both options (an empty Args, or the bare verb the editor writes) the reset
            // is Address 0 with a MemoryType cast from -1; an empty Args skips base parsing.
            Address = 0;
            MemoryType = (CommonStructs.MemoryType)(-1);
            if (string.IsNullOrEmpty(Args))
                return RuleResult.Valid();
            // ArgumentsStruct is read as LocalOptions only after base validation succeeds; a
            // failed base result is returned as it is.
            var result = await base.ArgsValidationRule();

            if (result.IsValid)
            {
                var localOptions = (LocalOptions) ArgumentsStruct;

                // The two options must be given together. baddr with memType sets both properties,
                // either one alone makes the result invalid, and neither one keeps the defaults
                // set above.
                if (!string.IsNullOrEmpty(localOptions.BootAddress))
                {
                    if (!string.IsNullOrEmpty(localOptions.MemoryType))
                    {
                        int address;
                        // HexNumber takes bare hex digits and reads them as a 32-bit pattern, so
                        // "80000000" is stored as int -2147483648 and "10" becomes 16.
                        if (!int.TryParse(localOptions.BootAddress, NumberStyles.HexNumber, null, out address))
                            result = RuleResult.Invalid("Wrong address format: " + localOptions.BootAddress);
                        CommonStructs.MemoryType memType;
                        // Enum.TryParse matches member names case-sensitively and also accepts a
                        // numeric string as the enum value.
                        if (!Enum.TryParse(localOptions.MemoryType, out memType))
                            result = RuleResult.Invalid("Not supported memory type: " + localOptions.MemoryType);

                        Address = address;
                        MemoryType = memType;
                    }
                    else
                    {
                        result = RuleResult.Invalid("Address option is not valid without memory type option");
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(localOptions.MemoryType))
                        result = RuleResult.Invalid("Memory option is not valid without address option");
                }
            }
            
            return result;
        }

        /// <summary>
        /// Options are parsed under the verb DeviceResetAction. Both options are optional at parse
        /// level, and their pairing is enforced in ArgsValidationRule.
        /// </summary>
        [Verb("DeviceResetAction")]
        protected class LocalOptions : Options
        {
            private string _bootAddress;

            [Option("baddr", Required = false, HelpText = "Boot address, for example: 0x80000000")]
            public string BootAddress
            {
                get { return _bootAddress; }
                // The option-changed event is raised on every set, including a repeat of the same
                // value, and carries the raw string before any validation.
                set
                {
                    _bootAddress = value;
                    RaiseOptionChangedEvent(this, "baddr", value);
                }
            }


            private string _memoryType;
            [Option("memType", Required = false, HelpText = "Address memory type, one of this: L2RAM, OnChipRAM, SPIFLASH, InternalFlash.")]
            public string MemoryType
            {
                get { return _memoryType; }
                set
                {
                    _memoryType = value;
                    RaiseOptionChangedEvent(this, "memType", value);
                }
            }
        }
    }
}
