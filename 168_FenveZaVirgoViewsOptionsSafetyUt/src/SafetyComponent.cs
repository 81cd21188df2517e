#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Main;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Results;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;

#endregion

// ReSharper disable once CheckNamespace
namespace FenveZa.Virgo.Views.Options.SafetyUtilities
{
    /// <summary>
    /// Wrapper for the safety library
    /// </summary>
    public class SafetyComponent
    {
        /// <summary>
        /// Size in bytes of the command data block; the array form of the public command overloads
        /// expects data of this length.
        /// </summary>
        internal const int CommandDataLength = 16;
        /// <summary>
        /// Byte size of an extended configuration as exchanged with the native library; it has to
        /// match the native structure layout.
        /// </summary>
        public const int ConfigDataLength = 17408; // sizeof(ExtendedConfig);
        /// <summary>
        /// Init loads the first file matching this pattern in the directory, so when several match,
        /// the enumeration order decides which one is used.
        /// </summary>
        private const string SafetyDllSearchPattern = "Safety*.dll";
        /// <summary>
        /// Native runtime library that the safety library depends on. It is loaded first so that
        /// Windows finds it when the safety library itself loads.
        /// </summary>
        private const string RuntimeLibraryFilename = "libgcc_s_dw2-1.dll";

        /// <summary>
        /// One component per lower-cased directory. Only successful initialisations are stored, so
        /// a failed directory is retried on the next call. The dictionary has no locking, so
        /// concurrent first calls must not happen.
        /// </summary>
        private static readonly Dictionary<string, SafetyComponent> _instanceCache = new Dictionary<string, SafetyComponent>();

        /// <summary>
        /// Module handle of the loaded safety library. It is zero until Init succeeds and is never
        /// freed once the instance has been cached.
        /// </summary>
        private nint _dll;

        private EncryptDelegate _encryptFn;
        private DecryptDelegate _decryptFn;
        private GetCRC64Delegate _getCRC64Fn;
        private CreateBCHeadersDelegate _createBCHeadersFn;
        private CheckBCHeadersDelegate _checkBCHeadersFn;
        private InitialiseAccessDelegate _initialiseAccessFn;
        private AccessControlDelegate _accessControlFn;
        private SessionControlDelegate _sessionControlFn;
        private CommandDelegate _commandFn;
        private GetDifferencesDelegate _getDifferencesFn;
        /// <summary>
        /// The same native GetDifferences export is bound four times, once per combination of null
        /// and non-null configuration arguments, because a ref parameter cannot be passed as a zero
        /// pointer.
        /// </summary>
        private GetDifferencesDelegate2 _getDifferencesFn2;
        private GetDifferencesDelegate3 _getDifferencesFn3;
        private GetDifferencesDelegate4 _getDifferencesFn4;
        private CheckConfigurationDelegate _checkConfigurationFn;

        /// <summary>
        /// Private so that instances only come from GetInstance, which guarantees every exported
        /// function is bound.
        /// </summary>
        private SafetyComponent() { }

        /// <summary>
        /// Gets an instance of this component. If the directory has been previously used,
        /// the cached version of this component will be retrieved, otherwise a new version is created.
        /// </summary>
        /// <param name="directory"></param>
        /// <returns></returns>
        public static SafetyComponent GetInstance(string directory)
        {
            // Lower-casing makes cache lookups case-insensitive, which matches Windows path
            // semantics. A null directory throws here.
            directory = directory.ToLower();

            SafetyComponent result;
            if (_instanceCache.TryGetValue(directory, out result))
                return result;

            // Built before Init runs. If Init fails, the instance is discarded and the caller
            // receives null, never a half-bound component.
            result = new SafetyComponent();

            if (result.Init(directory))
            {
                _instanceCache.Add(directory, result);
                return result;
            }

            // Null signals that the library or one of its exports was missing. Callers must check
            // for it.
            return null;
        }

        /// <summary>
        /// Initialises this instance. This loads the required runtime DLLs (first the runtime DLL, then the Safety DLL)
        /// and extracts the functions from the Safety DLL.
        /// </summary>
        /// <param name="dllDirectory">Directory containing the safety DLL.</param>
        /// <returns>True if the DLL is found in the given directory and all required functions
        /// could be extracted from it, otherwise false.</returns>
        private bool Init(string dllDirectory)
        {
            // A missing directory makes the enumeration throw rather than return false.
            string safetyDll =
                Directory.EnumerateFiles(dllDirectory, SafetyDllSearchPattern).FirstOrDefault();

            if (safetyDll != null)
            {
                // Load the runtime DLL first.
                // We ignore the result of this call, as the the search isn't required to find the
                // runtime library as long as it is present in either the current process directory
                // or any of the Windows search paths.
                // Should that fail, the call to load the Safety DLL will fail and this method will
                // return false.
                if (!string.IsNullOrEmpty(RuntimeLibraryFilename))
                    NativeMethods.LoadLibrary(Path.Combine(dllDirectory, RuntimeLibraryFilename));

                // Loaded by full path, so this file is used rather than a same-named library found
                // on the search path.
                _dll = NativeMethods.LoadLibrary(safetyDll);
                if (_dll == IntPtr.Zero)
                {
                    return false;
                }

                // Every export must be found. One missing name makes the whole initialisation
                // fail.
                _encryptFn = GetFunction<EncryptDelegate>("Encrypt");
                _decryptFn = GetFunction<DecryptDelegate>("Decrypt");
                _getCRC64Fn = GetFunction<GetCRC64Delegate>("GetCRC64");
                _createBCHeadersFn = GetFunction<CreateBCHeadersDelegate>("CreateBCHeaders");
                _checkBCHeadersFn = GetFunction<CheckBCHeadersDelegate>("CheckBCHeaders");
                _initialiseAccessFn = GetFunction<InitialiseAccessDelegate>("InitialiseAccess");
                _accessControlFn = GetFunction<AccessControlDelegate>("AccessControl");
                _sessionControlFn = GetFunction<SessionControlDelegate>("SessionControl");
                _commandFn = GetFunction<CommandDelegate>("Command");
                _getDifferencesFn = GetFunction<GetDifferencesDelegate>("GetDifferences");
                _getDifferencesFn2 = GetFunction<GetDifferencesDelegate2>("GetDifferences");
                _getDifferencesFn3 = GetFunction<GetDifferencesDelegate3>("GetDifferences");
                _getDifferencesFn4 = GetFunction<GetDifferencesDelegate4>("GetDifferences");
                _checkConfigurationFn = GetFunction<CheckConfigurationDelegate>("CheckConfiguration");

                // Checked after all lookups so that one failure path frees the library.
                var result = _encryptFn != null &&
                       _decryptFn != null &&
                       _getCRC64Fn != null &&
                       _createBCHeadersFn != null &&
                       _checkBCHeadersFn != null &&
                       _initialiseAccessFn != null &&
                       _accessControlFn != null &&
                       _sessionControlFn != null &&
                       _commandFn != null &&
                       _getDifferencesFn != null &&
                       _getDifferencesFn2 != null &&
                       _getDifferencesFn3 != null &&
                       _getDifferencesFn4 != null &&
                       _checkConfigurationFn != null;

                // Frees the library when an export is missing; the handle is not cleared
                // afterwards.
                if (!result)
                    NativeMethods.FreeLibrary(_dll);

                return result;
            }

            return false;
        }

        /// <summary>
        /// Gets an exported function from the Safety DLL.
        /// </summary>
        /// <typeparam name="T">The type of the function.</typeparam>
        /// <param name="name">The name of the function in the Safety DLL.</param>
        /// <returns>A <see cref="Delegate"/> of the required function.</returns>
        private T GetFunction<T>(string name) where T : class
        {
            IntPtr nHandle = NativeMethods.GetProcAddress(_dll, name);
            // A missing export gives null rather than throwing, which lets Init report a plain
            // false.
            return nHandle == IntPtr.Zero ? null : GetDelegateForFunctionPointer<T>(nHandle);
        }

        /// <summary>
        /// Gets a managed function from the given native function pointer.
        /// </summary>
        /// <typeparam name="T">The type of the managed function.</typeparam>
        /// <param name="fn">The native function pointer.</param>
        /// <returns>A <see cref="Delegate"/> of the managed function.</returns>
        private static T GetDelegateForFunctionPointer<T>(nint fn) where T : class
        {
            // The delegate types carry the Cdecl attribute, so the marshaller uses the native
            // calling convention.
            return Marshal.GetDelegateForFunctionPointer(fn, typeof (T)) as T;
        }

        /// <summary>
        /// Encrypts the specified block of bytes. If encryption fails, the result given by the returned
        /// <see cref="EncryptResult" /> will be a failure and the contents of <paramref name="crypticBytes"/> will be undefined.
        /// </summary>
        /// <param name="plainBytes">The bytes to encrypt.</param>
        /// <param name="crypticBytes">An array of bytes (the same length as <paramref name="plainBytes"/>) which will contain the encrypted data, if encryption was successful.</param>
        /// <returns>Returns <see cref="EncryptResult.Ok"/> if the bytes were successfully encrypted, else a result indicating the type of error.</returns>
        internal unsafe EncryptResult Encrypt(byte[] plainBytes, out byte[] crypticBytes)
        {
            // The output buffer is the same size as the input; the native call writes exactly
            // byteCount bytes into it.
            crypticBytes = new byte[plainBytes.Length];
            // The native encrypt function takes a LID parameter that it does not use, so a default
            // block is passed.
            LidBlock emptyLid = new LidBlock();

            // Both arrays are pinned for the duration of the native call so that the garbage
            // collector cannot move them.
            fixed (byte* crypticPtr = crypticBytes, plainPtr = plainBytes)
            {
                return (EncryptResult)_encryptFn(crypticPtr, plainPtr, ref emptyLid, plainBytes.Length);
            }
        }

        /// <summary>
        /// Encrypts a structure so that it can be sent.
        /// If the encryption fails, the structure will be returned to its default value.
        /// </summary>
        /// <typeparam name="T">The type of the structure.</typeparam>
        /// <param name="plainItem">The structure to encrypt.</param>
        /// <returns>The encrypted structure, or an empty structure if encryption failed.</returns>
        internal T Encrypt<T>(T plainItem) where T : struct
        {
            // The struct is serialised to its marshalled byte layout, encrypted as raw bytes, and
            // then rebuilt.
            byte[] plainBytes = StructWrapper<T>.ConvertStructToBytes(plainItem);

            T result;
            byte[] crypticBytes;
            if (Encrypt(plainBytes, out crypticBytes) == EncryptResult.Ok)
                result = StructWrapper<T>.ConvertBytesToStruct(crypticBytes);
            else
                result = new T();

            return result;
        }

        /// <summary>
        /// Calculates the CRC64 value of the given bytes.
        /// </summary>
        /// <param name="bytes">The bytes whose CRC64 value will be calculated.</param>
        /// <returns>The 64 bit CRC value.</returns>
        public unsafe ulong GetCrc64(byte[] bytes)
        {
            // An empty array pins to a null pointer, and a length of zero is passed with it.
            fixed (byte* bytePointer = bytes)
            {
                return _getCRC64Fn(bytePointer, bytes.Length);
            }
        }

        /// <summary>
        /// Creates the broadcast headers.
        /// </summary>
        /// <param name="bchWrapper">The broadcast header.</param>
        /// <param name="data">The data to send.</param>
        /// <param name="lidWrapper">The local identifier.</param>
        /// <param name="messageId">The message id.</param>
        public unsafe CreateBcHeadersResult CreateBcHeaders(ref BchWrapper bchWrapper,
                                                          byte[] data,
                                                          LidWrapper lidWrapper,
                                                          int messageId = 0)
        {
            // Null data is sent as a null pointer with a length of zero, which allows headers for
            // messages without data.
            var dataLength = data?.Length ?? 0;

            // A missing header wrapper is created here, and the native call fills it through the
            // ref parameter.
            if(bchWrapper == null)
                bchWrapper = new BchWrapper();

            fixed (byte* commandData = data)
            {
                // The header is written in place into the wrapper's Content field. lidWrapper is
                // dereferenced without a check, so null throws.
                return (CreateBcHeadersResult)_createBCHeadersFn(ref bchWrapper.Content,
                                                                      commandData,
                                                                      ref lidWrapper.Content,
                                                                      dataLength,
                                                                      messageId);                
            }
        }

        /// <summary>
        /// Checks the broadcast header is valid.
        /// </summary>
        /// <param name="responseBchWrapper">The response broadcast header.</param>
        /// <param name="requestBchWrapper">The original request broadcast header.</param>
        /// <param name="data">The data.</param>
        /// <param name="lidWrapper">The lid.</param>
        public unsafe CheckBcHeadersResult CheckBcHeaders(BchWrapper responseBchWrapper,
                                                        BchWrapper requestBchWrapper,
                                                        byte[] data,
                                                        LidWrapper lidWrapper)
        {
            // Unlike CreateBcHeaders, checking requires a non-empty payload, so empty data is
            // rejected before the native call.
            if (data == null || data.Length == 0)
                throw new ArgumentException(@"Data should be a non-empty byte array", "data");
   
            var dataLength = data.Length;

            fixed (byte* pData = data)
            {
                return (CheckBcHeadersResult)_checkBCHeadersFn(ref responseBchWrapper.Content, ref requestBchWrapper.Content, pData, ref lidWrapper.Content, dataLength);
            }
        }

        /// <summary>
        /// Initialises the access.
        /// </summary>
        /// <param name="lidWrapper">The local id wrapper to initialise.</param>
        /// <param name="login">The basic login.</param>
        public InitialiseAccessResult InitialiseAccess(ref LidWrapper lidWrapper, BasicLogin login)
        {
            // Only login is checked. Username and password may still be null and are marshalled as
            // wide strings.
            Requires.NotNull(login, "login");

            // The native function initialises the LID in place, so a fresh wrapper is created when
            // the caller supplies none.
            if(lidWrapper == null)
                lidWrapper = new LidWrapper();

            // The native argument order is password first, then username.
            return (InitialiseAccessResult) _initialiseAccessFn(ref lidWrapper.Content, login.Password, login.Username);
        }

        /// <summary>
        /// Performs the access control function, where the session is implicitly started
        /// if the login details are correct.
        /// </summary>
        /// <param name="lidWrapper">The local id wrapper returned by <see cref="InitialiseAccess"/>.</param>
        /// <param name="login">Basic login details</param>
        /// <returns>The result of the access control.</returns>
        public AccessControlResult AccessControl(LidWrapper lidWrapper, BasicLogin login)
        {
            // The LID must come from InitialiseAccess; the native function updates it in place.
            Requires.NotNull(lidWrapper, "lidWrapper");
            Requires.NotNull(login, "login");
            
            // The password and username order must match the native signature.
            return (AccessControlResult) _accessControlFn(ref lidWrapper.Content, login.Password, login.Username);
        }

        public SessionControlResult SessionControl(LidWrapper lidWrapper, bool startSession)
        {
            // lidWrapper is not null-checked here.
            return (SessionControlResult) _sessionControlFn(ref lidWrapper.Content, startSession);
        }

        /// <summary>
        /// Instructs the focus module to perform a command.
        /// </summary>
        /// <param name="commandCode">The command to request from the focus module.</param>
        /// <param name="cidWrapper">The command message to return.</param>
        /// <param name="lidWrapper">The local identifier.</param>
        /// <param name="data">Any optional data required by the command.</param>
        /// <returns>The result of the operation.</returns>
        public CommandResult Command(TunnelCommandCode commandCode,
                                   out CidWrapper cidWrapper,
                                   LidWrapper lidWrapper = null,
                                   byte[] data = null)
        {
            // The bare command code is passed with no extra data in the upper bits.
            return Command((uint)commandCode, out cidWrapper, lidWrapper, data);
        }

        /// <summary>
        /// Instructs the focus module to perform a command.
        /// </summary>
        /// <param name="commandCode">The command to request from the focus module.</param>
        /// <param name="commandData">Any optional data required by the command.</param>
        /// <param name="cidWrapper">The command message to return.</param>
        /// <param name="lidWrapper">The local identifier.</param>
        /// <param name="data">The optional data.</param>
        /// <returns>The result of the operation.</returns>
        public CommandResult Command(TunnelCommandCode commandCode,
                                   uint commandData,
                                   out CidWrapper cidWrapper,
                                   LidWrapper lidWrapper = null,
                                   byte[] data = null)
        {
            // The code occupies the low 8 bits and commandData is shifted above them. For example,
            // code 3 with data 2 gives 3 + (2 << 8) = 515. Bits of commandData above 24 are lost
            // on the shift.
            return Command((uint) commandCode + (commandData << 8), out cidWrapper, lidWrapper, data);
        }

        /// <summary>
        /// Command to display the menu on the module.
        /// </summary>
        /// <param name="commandCode">The command code.</param>
        /// <param name="cidWrapper">The command message to return.</param>
        /// <param name="lidWrapper">The local identifier.</param>
        public CommandResult Command(MenuCommandCode commandCode,
                                   out CidWrapper cidWrapper,
                                   LidWrapper lidWrapper)
        {
            return Command((uint) commandCode, out cidWrapper, lidWrapper, null);
        }

        /// <summary>
        /// Command to display the menu on the module, specifying the particular page.
        /// </summary>
        /// <param name="commandCode">The command code.</param>
        /// <param name="commandData">The command data (particular page of interest)</param>
        /// <param name="cidWrapper">The cid wrapper.</param>
        /// <param name="lidWrapper">The local identifier.</param>
        /// <returns>The result of the operation</returns>
        public CommandResult Command(MenuCommandCode commandCode,
                                   uint commandData,
                                   out CidWrapper cidWrapper,
                                   LidWrapper lidWrapper)
        {
            // Same packing as the tunnel overload: the page number goes above the low 8 bits of
            // the code.
            return Command((uint)commandCode + (commandData << 8), out cidWrapper, lidWrapper, null);
        }

        /// <summary>
        /// Instructs the focus module to perform an extended command.
        /// </summary>
        /// <param name="commandCode">The command to request from the focus module.</param>
        /// <param name="cidWrapper">The command message to return.</param>
        /// <param name="data">Data for the given command (16 bytes).</param>
        /// <returns>The result of the operation.</returns>
        public CommandResult Command(MenuCommandCode commandCode,
                                   out CidWrapper cidWrapper,
                                   byte[] data)
        {
            // No LID is passed, so the private overload supplies an encrypted default LID.
            return Command((uint)commandCode, out cidWrapper, null, data);
        }

        /// <summary>
        /// Instructs the focus module to perform a command.
        /// </summary>
        /// <param name="commandCode">The command to request from the focus module.</param>
        /// <param name="cidWrapper">The command message to return.</param>
        /// <param name="lidWrapper">The local identifier.</param>
        /// <param name="data">Any optional data required by the command.</param>
        /// <returns>The result of the operation.</returns>
        private unsafe CommandResult Command(uint commandCode,
                                           out CidWrapper cidWrapper,
                                           LidWrapper lidWrapper,
                                           byte[] data)
        {
            // A fresh command block is always created for the native call to fill.
            cidWrapper = new CidWrapper();
            if(lidWrapper == null)
            {
                // Without a LID, an encrypted default block is used. If encryption fails, Encrypt
                // returns an unencrypted default block.
                var lid = Encrypt(new LidBlock());
                lidWrapper = new LidWrapper { Content = lid };
            }

            // A one-byte buffer is used so that the native function always receives a valid
            // pointer, even for commands without data.
            if(data == null)
                data = new byte[] { 0 };

            fixed (byte* commandData = data)
            {
                // The native function receives only a pointer, not a length, so the data must be
                // as long as the command expects.
                return (CommandResult) _commandFn(ref cidWrapper.Content, ref lidWrapper.Content, commandCode, commandData);
            }
        }

        /// <summary>
        /// Gets the differences between two configurations.
        /// </summary>
        /// <param name="differenceWrappers">Empty array of difference messages to populate.</param>
        /// <param name="configWrapper1">The config wrapper to compare against. If null, the active configuration is used.</param>
        /// <param name="configWrapper2">The config wrapper to compare against. If null, the active configuration is used.</param>
        /// <returns>
        ///   <see cref="GetDifferencesResult" /> indicating the result of the differencing process and whether valid configurations were supplied.
        /// </returns>
        public unsafe GetDifferencesResult GetDifferences(
            out DifferenceWrapper[] differenceWrappers,
            ExtendedConfigWrapper configWrapper1,
            ExtendedConfigWrapper configWrapper2)
        {
            // The buffer must hold the largest number of differences the native library may write,
            // since it is given no length.
            var arraySize = GetMaximumNumberOfDifferences();
            var differences = new Difference[arraySize];

            fixed (Difference* differencesPointer = differences)
            {
                int result;

                // Each null configuration becomes a zero pointer by choosing the matching delegate
                // binding, because a ref parameter cannot be null.
                if (configWrapper1 == null && configWrapper2 == null)
                    result = _getDifferencesFn(differencesPointer, IntPtr.Zero, IntPtr.Zero);
                else if (configWrapper1 != null && configWrapper2 == null)
                    result = _getDifferencesFn2(differencesPointer, ref configWrapper1.Content, IntPtr.Zero);
                else if (configWrapper1 == null && configWrapper2 != null)
                    result = _getDifferencesFn3(differencesPointer, IntPtr.Zero, ref configWrapper2.Content);
                else
                    result = _getDifferencesFn4(differencesPointer, ref configWrapper1.Content, ref configWrapper2.Content);

                var getDifferencesResult = new GetDifferencesResult(result);

                if (getDifferencesResult.IsSuccess)
                {
                    var differenceList = new List<DifferenceWrapper>();
                    for(int i = 0; i < arraySize; i++)
                    {
                        Difference difference = differences[i];
                        // The native list has no count. The first entry with a non-positive menu
                        // or parameter number marks its end.
                        if (difference.MenuNumber <= 0 || difference.ParNumber <= 0) // if no difference found
                            break;

                        // create a difference
                        var newDifference = new DifferenceWrapper(difference);

                        // add it to a list
                        differenceList.Add(newDifference);
                    }
                    // Only entries before the first empty slot are returned. An empty array on
                    // success means there were no differences.
                    differenceWrappers = differenceList.ToArray();
                }
                else
                    differenceWrappers = new DifferenceWrapper[0];

                return getDifferencesResult;
            }
        }

        /// <summary>
        /// Analyses a configuration and returns any unexpected values of potentially unsafe parameters in the configuration
        /// and the associated location in the configuration
        /// </summary>
        /// <param name="configErrorWrappers">The empty array of ConfigError messages which will be populated by the check. </param>
        /// <param name="configWrapper">The configuration to check</param>
        /// <returns>
        /// A <see cref="CheckConfigurationResult" /> indicating the outcome of the check
        /// </returns>
        public unsafe CheckConfigurationResult CheckConfiguration(
            out ConfigErrorWrapper[] configErrorWrappers,
            ExtendedConfigWrapper configWrapper
            )
        {
            // Fixed buffer size handed to the native check. The native library receives no length,
            // so it must not write more than this many entries.
            const int arraySize = 256;

            var configErrors = new ConfigError[arraySize];

            fixed (ConfigError* pConfigErrors = configErrors)
            {
                var result = new CheckConfigurationResult(
                    _checkConfigurationFn(ref configWrapper.Content, pConfigErrors, true));

                var configErrorList = new List<ConfigErrorWrapper>();

                // Errors are collected whatever the result code, unlike GetDifferences, which only
                // reads its buffer on success.
                for(int i = 0; i < configErrors.Length; i++)
                {
                    ConfigError ce = configErrors[i];
                    // The first entry with a non-positive error code or location marks the end of
                    // the list.
                    if (ce.ErrorCode <= 0 || ce.Location <= 0) // if no error found
                        break;

                    // create a config error
                    var newConfigError = new ConfigErrorWrapper(ce);

                    // append it to a list
                    configErrorList.Add(newConfigError);
                }
                configErrorWrappers = configErrorList.ToArray();

                return result;
            }
        }

        /// <summary>
        /// Gets the maximum number of differences that can be created between two configurations.
        /// </summary>
        /// <returns>The maximum number.</returns>
        private static int GetMaximumNumberOfDifferences()
        {
            return 2000;
        }

        /// <summary>
        /// Creates the LID block.
        /// </summary>
        /// <param name="blockId">The block id.</param>
        /// <param name="loginId">The login id.</param>
        /// <param name="moduleId">The module id.</param>
        /// <returns>
        /// The LID block.
        /// </returns>
        public LidWrapper CreateLid(uint blockId, SecurityId loginId, SecurityId moduleId)
        {
            // The LID is built from the given identifiers and then passed through the native
            // session and access functions.
            var lidBlock = new LidBlock {BlockId = blockId, LoginId = loginId, ModuleId = moduleId};

            var lidWrapper = new LidWrapper {Content = lidBlock};

            // The session is stopped first and access control is then run with empty credentials.
            // Both result codes are ignored, so the returned LID may not reflect success.
            _sessionControlFn(ref lidWrapper.Content, false);
            _accessControlFn(ref lidWrapper.Content, string.Empty, string.Empty);

            return lidWrapper;
        }

        #region nested types

        /// <summary>
        /// Encrypts a block of bytes.
        /// </summary>
        /// <param name="crypticBytes">A <see cref="T:Byte[]"/>reference where the encrypted data is to be returned</param>
        /// <param name="plainBytes">A <see cref="T:Byte[]"/>reference where the unencrypted data is to be input</param>
        /// <param name="lid">Only used for compatibility with other encryption functions</param>
        /// <param name="byteCount">The number of bytes to be encrypted.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int EncryptDelegate(byte* crypticBytes,
                                                    byte* plainBytes,
                                                    ref LidBlock lid,
                                                    int byteCount);

        /// <summary>
        /// Decrypts a block of bytes.
        /// </summary>
        /// <param name="crypticBytes">The encrypted data.</param>
        /// <param name="plainBytes">The decrypted data.</param>
        /// <param name="byteCount">The number of bytes to be decrypted.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int DecryptDelegate(byte* crypticBytes,
                                                    byte* plainBytes,
                                                    int byteCount);

        /// <summary>
        /// Performs CRC64 on supplied bytes.
        /// </summary>
        /// <param name="bytePointer">The byte pointer </param>
        /// <param name="byteCount">The number of bytes</param>
        /// <returns></returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate ulong GetCRC64Delegate(byte* bytePointer, int byteCount);

        /// <summary>
        /// Function pointer to create BC Headers into a block of bytes
        /// </summary>
        /// <param name="header">The header block.</param>
        /// <param name="data">The data.</param>
        /// <param name="lid">LID retrieved from the opening, usually with all security bits set to 00b</param>
        /// <param name="dataLength">Length of the data.</param>
        /// <param name="messageType">Type of the message.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int CreateBCHeadersDelegate(ref BchBlock header,
                                                            byte* data,
                                                            ref LidBlock lid,
                                                            int dataLength,
                                                            int messageType);

        /// <summary>
        /// Checks the BC headers to ensure this block contains valid content
        /// </summary>
        /// <param name="responseHeader">The broadcast header block inside the result.</param>
        /// <param name="requestHeader">The original request broadcast header block.</param>
        /// <param name="data">The data to check.</param>
        /// <param name="lid">The LID block containing algorithm, salt seed and max value from previous session</param>
        /// <param name="dataLength">Length of the data.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int CheckBCHeadersDelegate(ref BchBlock responseHeader,
                                                           ref BchBlock requestHeader,
                                                           byte* data,
                                                           ref LidBlock lid,
                                                           int dataLength);

        /// <summary>
        /// Performs the login function and updates the <see cref="LidBlock"/> accordingly.
        /// </summary>
        /// <param name="lid">The local identifier.</param>
        /// <param name="username">The supplied login details.</param>
        /// <param name="password">The supplied password details.</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int InitialiseAccessDelegate(ref LidBlock lid, [MarshalAs(UnmanagedType.LPWStr)] string password, [MarshalAs(UnmanagedType.LPWStr)] string username);

        /// <summary>
        /// Access control after InitialiseAccess is complete.
        /// </summary>
        /// <param name="lid">The local using with updated module.</param>
        /// <param name="username">The user name.</param>
        /// <param name="password">The password.</param>
        /// <remarks>The remainder of the parameters are dealt with before invocation.</remarks>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int AccessControlDelegate(ref LidBlock lid, [MarshalAs(UnmanagedType.LPWStr)] string password, [MarshalAs(UnmanagedType.LPWStr)] string username);

        /// <summary>
        /// Explicitly starts or stops a session according to <paramref name="startSession"/> and updates the LID accordingly.
        /// </summary>
        /// <param name="lid">The local identifier.</param>
        /// <param name="startSession">Specifies whether to start or stop the session.</param>
        /// <returns>An integer indicating the result of the session control operation.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SessionControlDelegate(ref LidBlock lid, bool startSession);

        /// <summary>
        /// Instructs the focus module to perform a command.
        /// </summary>
        /// <param name="cid">The command message to return.</param>
        /// <param name="lid">The local identifier.</param>
        /// <param name="data">Data for the given command (empty byte array if no data is required).</param>
        /// <param name="command">The command code.</param>
        /// <returns>An integer indicating the result of the command.</returns>
        /// <remarks> The range of possible values is listed in the module interface document section 4.6,
        /// This enumeration is provided for information, and it is not exhaustively defined.</remarks>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int CommandDelegate(ref CidBlock cid, ref LidBlock lid, uint command, byte* data);

        /// <summary>
        /// Finds the differences between the focus module configuration and supplied configuration
        /// </summary>
        /// <param name="differences">Array of difference structures to populate</param>
        /// <param name="ptr1">Not used, set to zero</param>
        /// <param name="ptr2">The supplied configuration or zero</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int GetDifferencesDelegate(Difference* differences, nint ptr1, nint ptr2);

        /// <summary>
        /// Finds the differences between the focus module configuration and supplied configuration
        /// </summary>
        /// <param name="differences">Array of difference structures to populate</param>
        /// <param name="config1">Not used, set to zero </param>
        /// <param name="ptr2">The supplied configuration or zero</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int GetDifferencesDelegate2(Difference* differences,
                                                            ref ExtendedConfig config1,
                                                            nint ptr2);

        /// <summary>
        /// Finds the differences between the focus module configuration and supplied configuration
        /// </summary>
        /// <param name="differences">Array of difference structures to populate</param>
        /// <param name="ptr1">Not used, set to zero</param>
        /// <param name="config2">The supplied configuration</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int GetDifferencesDelegate3(Difference* differences,
                                                            nint ptr1,
                                                            ref ExtendedConfig config2);

        /// <summary>
        /// Finds the differences between the focus module configuration and supplied configuration
        /// </summary>
        /// <param name="differences">Array of difference structures to populate</param>
        /// <param name="config1">The first supplied configuration</param>
        /// <param name="config2">The second supplied configuration</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int GetDifferencesDelegate4(Difference* differences,
                                                            ref ExtendedConfig config1,
                                                            ref ExtendedConfig config2);

        /// <summary>
        /// Analyses a configuration and returns any unexpected values of potentially unsafe parameters in the configuration and the associated location in the
        /// configuration.
        /// </summary>
        /// <param name="configErrors">An array of ConfigError structures to fill in. The length of the array should be the value of
        /// MaxConfigErrorLength.</param>
        /// <param name="config">The configuration to analyse</param>
        /// <param name="isEncrypted">if true then configuration returned with list of values encrypted
        ///                           if false the list of values will be unencrypted. The configuration must have
        ///                           a valid LID. Once created, ExtendedConfig returns unencrypted</param>
        /// <returns> Zero if no errors were found in the focus module's unconfigured configuration. In the
        /// event of a failure a value greater than zero is returned and the user should deal with these, as described
        /// in the user manual.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int CheckConfigurationDelegate(ref ExtendedConfig config,
                                                               ConfigError* configErrors,
                                                               bool isEncrypted);

        #endregion

    }
}
