/*
 * Exercises the catalogued actions and program elements end to end. Each test takes an action from
 * ProgramConfiguration.ActionFactory by its catalogue name and sets its argument string. It then
 * runs the action alone through PerformAsync, or wraps it in a ProgramElement whose injected
 * device objects decide whether the element's condition holds. External generators are shell
 * scripts written to the current directory and run through their shebang line, so these tests need
 * a Unix host. Other tests replay recorded flasher runs, parse conditions, and load, validate and
 * save a configuration file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalreTec.Actions;
using CalreTec.Actions.Expression;
using CalreTec.Actions.InjectedObjects;
using CalreTec.FirmwareUpgrader;
using CalreTec.FirmwareUpgrader.Configuration.Configuration;
using CalreTec.Platforms;
using CalreTec.Platforms.Device;
using CalreTec.TIBootAndFlash;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace CalreTec.Tests
{
    public class ActionsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty random folder
        /// under the system temp path.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        /// <summary>
        /// The generator scripts and their quoted-name links stand in the current directory, not in
        /// _dir, so they are listed here for Dispose to delete one by one.
        /// </summary>
        private readonly List<string> _generators = new List<string>();

        public void Dispose()
        {
            Directory.Delete(_dir, true);
            // Deletes both the script and its link entry, because NewGenerator adds two names for
            // each generator.
            _generators.ForEach(File.Delete);
        }

        private static ArgumentsActionBase NewCataloguedAction(string name)
        {
            // First throws InvalidOperationException when no catalogued action carries the name,
            // so a test fails here if the catalogue lacks that entry.
            return ProgramConfiguration.ActionFactory.AvailableActions.First(p => p.Metadata.Name == name).NewActionObject();
        }

        private static Dictionary<string, IInjectedObject> DeviceObjects(string firmwareVersion)
        {
            // The device reports firmware MTX at the given version, the only values that
            // FirmwareIs2 reads from it.
            var device = new DeviceInformation();
            device.SetFirmware(CalreTecFirmware.FirmwareType.MTX);
            device.SetFirmwareVersion(firmwareVersion);
            // The keys are the names that condition expressions use. CommunicationType is fixed to
            // UsbRaw, so the firmware version alone decides FirmwareIs2.
            return new Dictionary<string, IInjectedObject>
            {
                ["DeviceInformation"] = new DeviceInformationInjectedObject(device),
                ["PackageVersion"] = new DeviceInformationInjectedObject(new DeviceInformation()),
                ["CommunicationType"] = new CommTypeInjectedObject(CommunicationTypes.UsbRaw),
            };
        }

        private ProgramElement NewElement(string conditions, string firmwareVersion, params ArgumentsActionBase[] actions)
        {
            // WorkingDir points at _dir, so the files an action writes land where the test can
            // search for them.
            var element = new ProgramElement(null, new System.Collections.ObjectModel.ObservableCollection<ArgumentsActionBase>(actions))
            {
                Name = "Element",
                Conditions = conditions,
                WorkingDir = _dir,
                SequentiallyInjectedObjects = DeviceObjects(firmwareVersion),
                Logger = NullLogger<ProgramElement>.Instance,
            };
            return element;
        }

        private const string FirmwareIs2 = "DeviceInformation.FirmwareVersion == \"2.0.0.0\" && CommunicationType == CalreTec.Platforms.CommunicationTypes.UsbRaw";

        /// <summary>
        /// A shell script standing in for the external generator. The actions quote the program name for
        /// Windows; here Process looks that quoted name up literally, so the script also stands under it.
        /// </summary>
        private string NewGenerator(string script)
        {
            // The name is relative, so the script is created in the current directory. The random
            // part keeps names from clashing between tests.
            var generator = "aisgen-" + Path.GetRandomFileName() + ".exe";
            File.WriteAllText(generator, "#!/bin/sh\n" + script + "\n");
            // Process can start a script directly only if it has the execute bit. Its "#!/bin/sh"
            // line then picks the interpreter.
            File.SetUnixFileMode(generator, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            File.CreateSymbolicLink("\"" + generator + "\"", Path.GetFullPath(generator));
            _generators.Add(generator);
            _generators.Add("\"" + generator + "\"");
            return generator;
        }

        [Fact]
        public async Task AisLoadModuleGeneratorEncryptsEachSectionWithTheNamedProgram()
        {
            // Called as: -ini <ini> -o <out> -otype binary <in>; writes each section twice.
            var generator = NewGenerator("cat \"$7\" \"$7\" > \"$4\"");
            var ini = Path.Combine(_dir, "gen.ini");
            File.WriteAllText(ini, "[SECURITY]\n");
            var image = Path.Combine(_dir, "image.bin");
            var section = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            // The input image has no magic word. It holds a section-load command (0x58535901, as
            // AIS_Parser names it) for address 0x80000000 with size 8 and the eight section bytes,
            // then Jump & Close (0x58535906) with its one argument word.
            File.WriteAllBytes(image, new[] { 0x58535901, unchecked((int)0x80000000), 8 }.SelectMany(BitConverter.GetBytes)
                .Concat(section).Concat(new[] { 0x58535906, unchecked((int)0x80000010) }.SelectMany(BitConverter.GetBytes)).ToArray());
            var action = NewCataloguedAction("AiS load module generator");
            // With the call shape in the comment above, $4 is the output file and $7 the input
            // section, so the script writes each section's bytes twice.
            action.Args = $"AiSLoadModuleGeneratorAction --exe {generator} --ini {ini}";
            var element = NewElement(FirmwareIs2, "2.0.0.0", action);
            element.InputObject = image;

            await element.ProgramAsync(CancellationToken.None);

            // The generator's output is the only .bin file in _dir besides the input. Single fails
            // if there is none or more than one.
            var output = Directory.GetFiles(_dir, "*.bin").Single(p => p != image);
            // Traced: the output starts with the magic word 0x41504954. The script doubled the
            // 8-byte section, so its size field reads 16 and both copies follow. Jump & Close is
            // copied unchanged.
            var expected = new[] { 0x41504954, 0x58535901, unchecked((int)0x80000000), 16 }.SelectMany(BitConverter.GetBytes)
                .Concat(section).Concat(section).Concat(new[] { 0x58535906, unchecked((int)0x80000010) }.SelectMany(BitConverter.GetBytes));
            Assert.Equal(expected, File.ReadAllBytes(output));
            Assert.Equal(100, element.Progress);
        }

        [Fact]
        public async Task ElementWithoutWorkingDirRemovesItsTemporaryFolderWithTheFilesWrittenThere()
        {
            var ini = Path.Combine(_dir, "gen.ini");
            File.WriteAllText(ini, "[SECURITY]\n");
            var image = Path.Combine(_dir, "image.bin");
            // An image made of Jump & Close alone, so the "exit 0" generator is never needed to
            // produce section data.
            File.WriteAllBytes(image, new[] { 0x58535906, unchecked((int)0x80000010) }.SelectMany(BitConverter.GetBytes).ToArray());
            var action = NewCataloguedAction("AiS load module generator");
            action.Args = $"AiSLoadModuleGeneratorAction --exe {NewGenerator("exit 0")} --ini {ini}";
            var element = NewElement(FirmwareIs2, "2.0.0.0", action);
            element.InputObject = image;
            // With no working directory, the element must make a temporary folder itself for the
            // run.
            element.WorkingDir = null;

            await element.ProgramAsync(CancellationToken.None);

            // After the run, the element is out of process and its WorkingDir is null again. The
            // folder that the action worked in has been deleted with whatever was written there.
            Assert.False(element.InProcess);
            Assert.Null(element.WorkingDir);
            Assert.False(Directory.Exists(action.WorkingDir));
        }

        [Fact]
        public async Task AisLoadModuleGeneratorRejectsAnImageWithoutTheEndOpcode()
        {
            var ini = Path.Combine(_dir, "gen.ini");
            File.WriteAllText(ini, "[SECURITY]\n");
            var image = Path.Combine(_dir, "image.bin");
            // A section load of 4 bytes whose one data word is 0, and nothing after it, so the
            // image ends before any Jump & Close.
            File.WriteAllBytes(image, new[] { 0x58535901, unchecked((int)0x80000000), 4, 0 }.SelectMany(BitConverter.GetBytes).ToArray());
            var action = NewCataloguedAction("AiS load module generator");
            action.Args = $"AiSLoadModuleGeneratorAction --exe {NewGenerator("exit 0")} --ini {ini}";
            action.WorkingDir = _dir;
            using var cancellation = new CancellationTokenSource(TimeSpan.FromSeconds(10));

            // The action is run directly, without an element, and must reject the image with
            // EndOfStreamException.
            await Assert.ThrowsAsync<EndOfStreamException>(() => action.PerformAsync(image, cancellation.Token));
        }

        [Fact]
        public async Task AisConverterRunsTheNamedProgramOnTheIniCopyAndTheCoffFile()
        {
            // Called as: -ini <ini copy> -o <bin> <out>.
            var generator = NewGenerator("cat \"$2\" \"$5\" > \"$4\"");
            var ini = Path.Combine(_dir, "gen.ini");
            // The expected output at the end of this test shows the copy handed to the program. It
            // drops the ';' comment line, puts the key in upper case and the value in lower case,
            // and ends with an empty line.
            File.WriteAllText(ini, "; boot\n[GENERAL]\nBootMode = UART\n");
            var coff = Path.Combine(_dir, "app.out");
            File.WriteAllText(coff, "COFF");
            var action = NewCataloguedAction("AiS Converter");
            // With the call shape in the comment above, $2 is the ini copy, $4 the .bin output and
            // $5 the COFF file. The script therefore writes the ini copy followed by the COFF
            // text.
            action.Args = $"AiSConverterAction --exe {generator} --ini {ini}";
            action.WorkingDir = _dir;

            // The action's result is the path of the output file it produced.
            var output = (string)await action.PerformAsync(coff, CancellationToken.None);

            Assert.Equal(".bin", Path.GetExtension(output));
            Assert.Equal("[GENERAL]\nBOOTMODE = uart\n\nCOFF", File.ReadAllText(output));
        }

        [Fact]
        public async Task FlasherSimulatorReplaysTheRecordedRunOnEachPort()
        {
            var binary = Path.Combine(_dir, "app.bin");
            File.WriteAllBytes(binary, new byte[16]);
            var flasher = new SpSfhFlasherSimulator(NullLogger<SpSfhFlasherBase>.Instance);
            var finished = new TaskCompletionSource<bool>();
            var resets = 0;
            flasher.ResetDone += (s, e) => Interlocked.Increment(ref resets);
            // Finished carries its outcome in TiBootAndFlashEventArgs.Result, which completes the
            // task for the assertion below.
            flasher.Finished += (s, e) => finished.TrySetResult(((TiBootAndFlashEventArgs)e).Result);

            flasher.Start(binary, new[] { SpSfhFlasherSimulator.SupportedPort1, SpSfhFlasherSimulator.SupportedPort2 });

            // WaitAsync throws TimeoutException if Finished does not come within 30 seconds. The
            // replayed run must end with a false result.
            Assert.False(await finished.Task.WaitAsync(TimeSpan.FromSeconds(30)));
            // Two ports were given, and each one must raise ResetDone once.
            Assert.Equal(2, resets);
            Assert.Equal(100, flasher.Progress);
        }

        [Fact]
        public async Task FlasherSimulatorAbortsBeforeStartAndReportsAReplayedTimeoutAsAnError()
        {
            var flasher = new SfhFlasherSimulator { SfhFileName = Path.Combine(_dir, "sfh.txt") };
            // The simulator replays these lines. The middle one is the timeout message that the
            // Error event must carry.
            File.WriteAllLines(flasher.SfhFileName, new[] { "Waiting for BOOTME...", "The operation has timed out.", "Done." });
            var error = new TaskCompletionSource<string>();
            flasher.AddLog += (s, e) => { };
            flasher.Error += (s, e) => error.TrySetResult(((TiBootAndFlashEventArgs)e).Message);

            // Abort called before Start must not keep the later run from replaying the file up to
            // the timeout line.
            flasher.Abort();
            flasher.Start(flasher.SfhFileName);

            Assert.Contains("The operation has timed out.", await error.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public async Task ElementWithWrongArgumentsReportsTheValidationError()
        {
            var action = NewCataloguedAction("AiS Converter");
            action.Args = "AiSConverterAction --exe gen.exe";
            var element = NewElement(FirmwareIs2, "2.0.0.0", action);

            // This is MvvmValidation's ValidationException, a different type from the
            // DataAnnotations one expected in ConditionWithAnAssignmentIsRefused.
            var e = await Assert.ThrowsAsync<MvvmValidation.ValidationException>(() => element.ProgramAsync(CancellationToken.None));

            // The args omit --ini, and the message must name that missing option in quotes.
            Assert.Contains("'ini'", e.Message);
        }

        [Fact]
        public async Task FalseConditionSkipsTheElement()
        {
            var action = NewCataloguedAction("AiS Converter");
            action.Args = "AiSConverterAction --exe gen.exe";
            var element = NewElement(FirmwareIs2, "1.0.0.0", action);

            await element.ProgramAsync(CancellationToken.None);

            // A skipped element leaves Progress at 0 rather than 100.
            Assert.Equal(0, element.Progress);
            Assert.False(element.InProcess);
        }

        [Fact]
        public async Task ConditionWithAnAssignmentIsRefused()
        {
            // The parser gets the same injected object names as the elements but is built to
            // refuse setters.
            var parser = new ExpressionParserFactory().GetNoSetterConditionalParser(DeviceObjects("1.0.0.0"));

            // The single '=' inside the parentheses assigns the property. The parser must throw
            // DataAnnotations' ValidationException instead of evaluating it.
            await Assert.ThrowsAsync<ValidationException>(() => parser.Parse("(DeviceInformation.FirmwareVersion = \"2.0.0.0\") != null"));
        }

        [Fact]
        public void ConfigurationFileLoadsValidatesAndSavesBackUnchanged()
        {
            // Creates the three files that the XML names, so the paths in the configuration point
            // at real files.
            File.WriteAllText(Path.Combine(_dir, "gen.exe"), "");
            File.WriteAllText(Path.Combine(_dir, "gen.ini"), "[SECURITY]\n");
            File.WriteAllText(Path.Combine(_dir, "app.out"), "");
            var fileName = Path.Combine(_dir, "job.xml");
            // This text is later compared with the saved copy in full. Its layout, namespace
            // declarations and element order must therefore match what Save writes, and && is
            // escaped as XML text requires.
            var text = $@"<?xml version=""1.0"" encoding=""utf-8""?>
<ProgramConfiguration xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <ProgramElements>
    <ProgramElement>
      <InputObject xsi:type=""xsd:string"">app.out</InputObject>
      <Name>Convert</Name>
      <Actions>
        <ArgumentsActionBase xsi:type=""AiSConverterAction"">
          <Args>AiSConverterAction --exe {_dir}/gen.exe --ini {_dir}/gen.ini</Args>
        </ArgumentsActionBase>
      </Actions>
      <Conditions>{FirmwareIs2.Replace("&&", "&amp;&amp;")}</Conditions>
    </ProgramElement>
    <ProgramElement>
      <Name>Pass</Name>
      <Actions>
        <ArgumentsActionBase xsi:type=""ArgumentActionNone"">
          <Args>ArgumentActionNone</Args>
        </ArgumentsActionBase>
      </Actions>
    </ProgramElement>
  </ProgramElements>
</ProgramConfiguration>";
            File.WriteAllText(fileName, text);
            // Relative inputs resolve against this file's folder, not that of a file loaded before.
            ProgramConfiguration.ConfigurationFilePath = Path.Combine(Path.GetTempPath(), "earlier.cfu");

            var configuration = new ProgramConfigurationFactory(NullLoggerFactory.Instance).Load(fileName);
            configuration.Save(fileName + ".saved");

            Assert.Equal(2, configuration.ProgramElements.Count);
            // The relative InputObject "app.out" resolves against the folder of job.xml, which is
            // _dir.
            Assert.Equal(Path.Combine(_dir, "app.out"), configuration.ProgramElements[0].InputObjectAsFilePath);
            // The validation result's ToString is passed as the failure message, so a failing
            // element shows why it is invalid.
            Assert.All(configuration.ProgramElements, p => Assert.True(p.ValidateSync().IsValid, p.ValidateSync().ToString()));
            Assert.All(configuration.ProgramElements.SelectMany(p => p.Actions), p => Assert.True(p.ValidateSync().IsValid, p.ValidateSync().ToString()));
            // The saved text is compared after CRLF is turned into LF, so the assertion holds for
            // either line ending Save writes.
            Assert.Equal(text, File.ReadAllText(fileName + ".saved").Replace("\r\n", "\n"));
        }
    }
}
