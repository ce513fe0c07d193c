/*
 * Builds a small host around the help components from the command line and runs one help request.
 * Arguments become configuration settings and entries in one DeviceModel: a device, an optional
 * module, parameter value texts and error entries. That model and a package folder are registered
 * in a Unity container, and SystemManager is initialized with it before either help component is
 * resolved. The hint component is started and its events are printed, then culture, PDF mode and
 * an optional parameter provider are applied. Finally one command is dispatched to a hint or help
 * method and its result is written to the console.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.OEMManagement;
using Lanrovel.Implementations.HelpManager;
using Lanrovel.Model.Parameter;
using Lanrovel.Services.Configuration;
using Lanrovel.Services.Device;
using Lanrovel.Services.HelpManager;
using Lanrovel.Services.Packages;
using Lanrovel.Services.Parameter;
using Lanrovel.Stubs;
using Unity;

namespace HelpManagerExample
{
    /// <summary>
    /// Does the host tool's part: fills the services with the stand-ins, builds one device, creates
    /// both help components and runs one command.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The usage text.
        /// </summary>
        private const string Usage = @"usage: HelpManagerExample APPDIR DEVICETYPE [options] COMMAND [arguments]
options:
  --product NAME                 configuration value SoftwareProduct
  --module TYPE,SLOTTYPE,OFFSET  one module of the device, in a slot
  --value CODE.SUBCODE=TEXT      value text of a device parameter (repeatable)
  --error NUMBER=TID             error entry of the device description (repeatable)
  --culture NAME                 UI culture, e.g. de-DE
  --pdf                          help as PDF
  --provider TECHAPPID,TOPICID   help application parameter provider for the device
PARAMETER: C<code>.<subcode> or I<index>.<subindex>[:<TId>], with m: in front for the module's
commands:
  hint PARAMETER
  exists PARAMETER|device|module Help|HelpPage|Product|ProjectTree
  show PARAMETER|device
  keyword KEYWORD
  topic TOPICID
  error CODE                     (decimal or 0x hex)
  types DEVICETYPE MODULETYPE TOPICID KEYWORD TECHAPPID   (- for none)
  lib DEVICELIBTYPE TOPICID
  context Help|Page|ProjectTree|Product device|module|none TOPICID";

        /// <summary>
        /// Runs the example; a wrong or missing argument prints the usage and returns 2.
        /// </summary>
        private static int Main(string[] args)
        {
            // Only the listed exception types count as bad input; any other exception leaves Main
            // unhandled.
            try
            {
                Run(args);
                return 0;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is OverflowException || ex is IndexOutOfRangeException)
            {
                // Running out of arguments surfaces here as IndexOutOfRangeException, for example
                // a command with too few operands or an option with no value.
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }
        }

        /// <summary>
        /// Builds the host's side from the arguments and runs the command.
        /// </summary>
        private static void Run(string[] args)
        {
            // APPDIR, DEVICETYPE and COMMAND are the minimum. Options may still consume every
            // argument, which fails later when the command is read.
            if (args.Length < 3)
            {
                throw new ArgumentException("Too few arguments.");
            }

            // The full path is stored so that help files and packages are found relative to the
            // given folder, whatever the working directory is.
            var settings = new Dictionary<string, string> { { "ApplicationDirectory", Path.GetFullPath(args[0]) } };
            var model = new DeviceModel();
            var device = new Device(args[1]);
            DeviceModule module = null;
            string culture = null;
            string[] provider = null;
            var pdf = false;
            var position = 2;
            // Options are only recognised between DEVICETYPE and the command. The first argument
            // not starting with "--" ends the loop and becomes the command.
            while (args[position].StartsWith("--", StringComparison.Ordinal))
            {
                var option = args[position];
                // --pdf is the only option without a value, so it advances by one.
                if (option == "--pdf")
                {
                    pdf = true;
                    position++;
                    continue;
                }

                // Every other option consumes the next argument as its value, even one that starts
                // with "--".
                var value = args[position + 1];
                position += 2;
                switch (option)
                {
                    case "--product":
                        settings["SoftwareProduct"] = value;
                        break;
                    // "T,S,3" adds a module of type T in slot type S at offset 3. Given twice, the
                    // model gets both modules but only the last is kept for m: parameters and the
                    // "module" target.
                    case "--module":
                        var slot = value.Split(',');
                        module = model.AddModule(device, slot[0], slot[1], int.Parse(slot[2], CultureInfo.InvariantCulture));
                        break;
                    case "--value":
                        // "5.2=On" splits into "5.2" and "On", setting the value text of code 5,
                        // subcode 2.
                        var valueText = Split(value, '=');
                        var code = valueText[0].Split('.');
                        model.SetValueText(device, int.Parse(code[0], CultureInfo.InvariantCulture), int.Parse(code[1], CultureInfo.InvariantCulture), valueText[1]);
                        break;
                    case "--error":
                        var error = Split(value, '=');
                        // The error number accepts hex, so "0x1F=T" adds error 31 with text T.
                        model.AddError(device, (int)ParseNumber(error[0]), error[1]);
                        break;
                    case "--culture":
                        culture = value;
                        break;
                    case "--provider":
                        provider = value.Split(',');
                        break;
                    default:
                        throw new ArgumentException("Unknown option " + option);
                }
            }

            // The container must exist and SystemManager be initialized before the components are
            // resolved.
            var container = RegisterHostServices(settings, model);
            var hints = container.Resolve<HelpManagerParameterHintsComponent>();
            hints.StartUp();
            var help = container.Resolve<HelpManagerChmFilesComponent>();
            // Handlers are attached before any command runs, so hint events raised by the hint
            // command are printed.
            hints.UpdateParameterHelp += (sender, e) => PrintHint("UpdateParameterHelp", e);
            hints.ShowParameterHelp += (sender, e) => PrintHint("ShowParameterHelp", e);
            hints.CloseParameterHelp += (sender, e) => Console.WriteLine("CloseParameterHelp");

            if (culture != null)
            {
                CultureSettings.ChangeLanguage(new CultureInfo(culture));
            }

            // Always written, so it is false unless --pdf was given.
            OEMSettings.HelpAsPDF = pdf;
            help.SetProductUsesParameterHintFeature(true);
            if (provider != null)
            {
                // "APP,12" registers a provider that answers tech application id "APP" and topic
                // 12 for every parameter of this device.
                help.Register(new ExampleHelpApplicationParameterProvider(device, provider[0], int.Parse(provider[1], CultureInfo.InvariantCulture)));
            }

            var command = args[position];
            // Offsets count from the command: argument(1) is the first word after it.
            Func<int, string> argument = offset => args[position + offset];
            // "device" and "module" give the existing objects, and "module" is null without
            // --module. "none" gives null. Any other text is parsed by AddParameter, which adds a
            // new parameter to the model on each call.
            Func<string, object> target = name => name == "device" ? device : name == "module" ? (object)module : name == "none" ? null : AddParameter(model, device, module, name);
            switch (command)
            {
                case "hint":
                    var parameter = (IParameter)target(argument(1));
                    Console.WriteLine("GetText: " + hints.GetText(parameter));
                    Console.WriteLine("GetRtfText: " + hints.GetRtfText(parameter));
                    hints.UpdateParamterHintHelp(parameter);
                    hints.ShowParameterHintHelp(parameter);
                    hints.CloseParameterHintHelp();
                    return;
                case "exists":
                    // Enum.Parse is case-sensitive here. An unknown name throws ArgumentException,
                    // which prints the usage.
                    var precision = (HelpFileSearchPrecision)Enum.Parse(typeof(HelpFileSearchPrecision), argument(2));
                    // With no --module, the module passed here is null.
                    var exists = argument(1) == "device" ? help.HelpFileExists(device, precision)
                        : argument(1) == "module" ? help.HelpFileExists(module, precision)
                        : help.HelpFileExists((IParameter)target(argument(1)), precision);
                    Console.WriteLine(exists);
                    return;
                case "show":
                    Console.WriteLine(argument(1) == "device" ? help.ShowHelp(device) : help.ShowHelp((IParameter)target(argument(1))));
                    return;
                case "keyword":
                    Console.WriteLine(help.ShowHelp(device, argument(1)));
                    return;
                case "topic":
                    Console.WriteLine(help.ShowHelp(device, int.Parse(argument(1), CultureInfo.InvariantCulture)));
                    return;
                case "error":
                    Console.WriteLine(help.ShowErrorHelp(device, ParseNumber(argument(1))));
                    return;
                case "types":
                    // Each "-" becomes null, so "types - T - - -" passes only a module type.
                    Console.WriteLine(help.ShowHelp(None(argument(1)), None(argument(2)), None(argument(3)), None(argument(4)), None(argument(5))));
                    return;
                case "lib":
                    Console.WriteLine(help.ShowHelp(argument(1), argument(2)));
                    return;
                case "context":
                    var context = (HelpTargetContext)Enum.Parse(typeof(HelpTargetContext), argument(1));
                    // The target may be the device, the module, null or a parameter, depending on
                    // the second operand.
                    Console.WriteLine(help.ShowTopicIdHelp(target(argument(2)), int.Parse(argument(3), CultureInfo.InvariantCulture), context));
                    return;
                default:
                    throw new ArgumentException("Unknown command " + command);
            }
        }

        /// <summary>
        /// Fills the host's services (configuration, device model, the package repository over
        /// ApplicationDirectory\packages) into a new container and hands it to SystemManager.
        /// </summary>
        public static IUnityContainer RegisterHostServices(Dictionary<string, string> settings, DeviceModel model)
        {
            var container = new UnityContainer();
            // Settings are read through IConfiguration, which is how SoftwareProduct and
            // ApplicationDirectory reach the help folder lookups.
            container.RegisterInstance<IConfiguration>(new DictionaryConfiguration(settings));
            // One model instance stands behind all four services, so values and errors added in
            // Run are visible through each of them.
            container.RegisterInstance<IDescriptionManager>(model);
            container.RegisterInstance<IDeviceModuleManager>(model);
            container.RegisterInstance<ILxdDescriptionManager>(model);
            container.RegisterInstance<IParameterManager>(model);
            // ApplicationDirectory must be in the settings, which Run always ensures.
            var packages = new FolderPackageRepository(Path.Combine(settings["ApplicationDirectory"], "packages"));
            container.RegisterInstance<IModuleRepositoryAccess>(packages);
            container.RegisterInstance<IModuleRepository>(packages);
            // Called after every registration, so SystemManager is handed a container that already
            // holds all the services.
            SystemManager.Initialize(container);
            return container;
        }

        /// <summary>
        /// Adds the parameter written as C&lt;code&gt;.&lt;subcode&gt; or
        /// I&lt;index&gt;.&lt;subindex&gt;[:&lt;TId&gt;] to the device, or with m: in front to its module.
        /// </summary>
        private static IParameter AddParameter(DeviceModel model, Device device, DeviceModule module, string text)
        {
            object owner = device;
            if (text.StartsWith("m:", StringComparison.Ordinal))
            {
                // The m: prefix requires a module given with --module.
                owner = module ?? throw new ArgumentException("No module given (--module).");
                text = text.Substring(2);
            }

            // Substring(1) drops the C or I. "I100.1:T7" gives "100.1" and "T7".
            var address = text.Substring(1).Split(':');
            var numbers = address[0].Split('.');
            // The numbers are parsed before the letter is checked. "X1.2" fails with an
            // unknown-parameter error, "Xa" with a FormatException, and both print the usage.
            var number = int.Parse(numbers[0], CultureInfo.InvariantCulture);
            var sub = int.Parse(numbers[1], CultureInfo.InvariantCulture);
            switch (text[0])
            {
                case 'C':
                    // For C, any ":TId" part is ignored.
                    return model.AddParameter(new CodeParameter(number, sub), owner);
                case 'I':
                    // Without a ":TId" part the TId is null.
                    return model.AddParameter(new IndexParameter(number, sub, address.Length > 1 ? address[1] : null), owner);
                default:
                    throw new ArgumentException("Unknown parameter " + text);
            }
        }

        /// <summary>
        /// Splits NAME=VALUE in two.
        /// </summary>
        private static string[] Split(string text, char separator)
        {
            // At most two parts, so the value may itself contain the separator: "a=b=c" gives "a"
            // and "b=c".
            var parts = text.Split(new[] { separator }, 2);
            if (parts.Length < 2)
            {
                throw new ArgumentException("Missing '" + separator + "' in " + text);
            }

            return parts;
        }

        /// <summary>
        /// Parses a decimal or 0x hexadecimal number.
        /// </summary>
        private static uint ParseNumber(string text)
        {
            // The prefix check ignores case and the prefix is removed because HexNumber does not
            // accept it: "0x1F" and "31" both give 31. A value above uint.MaxValue throws
            // OverflowException.
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? uint.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : uint.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gives null for "-".
        /// </summary>
        private static string None(string text)
        {
            return text == "-" ? null : text;
        }

        /// <summary>
        /// Prints what a hint event carries.
        /// </summary>
        private static void PrintHint(string name, HelpParmeterEventArgs e)
        {
            // A device that is missing or not a Device prints as "none".
            var device = e.Device as Device;
            Console.WriteLine("{0}: HasHelp={1} Text={2} RtfText={3} Device={4}", name, e.HasHelp, e.Text, e.RtfText, device == null ? "none" : device.EncodedType);
        }
    }
}
