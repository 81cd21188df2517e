using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Enums;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Main;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Results;
using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;
using FenveZa.Common.Utils.General;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities
{
	//This class represents the safety component (safety.dll)
	public class SafetyComponent
	{
        #region Fields

        internal const int CommandDataLength = 16;
        public const int ConfigDataLength = 17408;
        private const string SafetyDllSearchPattern = "Safety*.dll";
        private const string RuntimeLibraryFilename = "libgcc_s_dw2-1.dll";

        /// <summary>
        /// Module handle of the loaded safety library; every export lookup in GetFunction goes
        /// through it.
        /// </summary>
        private IntPtr _dll;
        /// <summary>
        /// Set only by GetInstance when an instance is first created; null or empty skips the
        /// runtime library load in Init.
        /// </summary>
        private string _pathToGccLibrary;

        /// <summary>
        /// Bound in Init; each stays null when its export was not found, and invoking a null
        /// delegate throws NullReferenceException.
        /// </summary>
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
        private GetDifferencesDelegate2 _getDifferencesFn2;
        private GetDifferencesDelegate3 _getDifferencesFn3;
        private GetDifferencesDelegate4 _getDifferencesFn4;
        private CheckConfigurationDelegate _checkConfigurationFn;
        /// <summary>
        /// The three signoff delegates are bound only when DllVersion is at least 1030000, and
        /// otherwise stay null.
        /// </summary>
        private PopulateSignoffDBDelegate _SignoffPopulateDatabaseFn;
        private SignoffExecuteDelegate _SignoffExecute;
        private SignoffGetMenuDelegate _SignoffGetMenuFn;

        #endregion

        #region Inner classes

        /// <summary>
        /// Shared by all callers and keyed by lower-cased library path; only instances whose Init
        /// returned true are stored.
        /// </summary>
        private static readonly Dictionary<string, SafetyComponent> _instanceCache = new Dictionary<string, SafetyComponent>();

        //Doubles with C - Safety_Encrypt
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int EncryptDelegate(byte* crypticBytes, byte* plainBytes, ref LidBlock lid, int byteCount);

        //Doubles with C - Safety_Decrypt
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int DecryptDelegate(byte* crypticBytes, byte* plainBytes, int byteCount);

        //Doubles with C - Safety_GetCRC64
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate ulong GetCRC64Delegate(byte* bytePointer, int byteCount);

        //Doubles with C - Safety_CreateBCHeaders
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int CreateBCHeadersDelegate(ref BchBlock header, byte* data, ref LidBlock lid, int dataLength, int messageType);

        //Doubles with C - Safety_CheckBCHeaders
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int CheckBCHeadersDelegate(ref BchBlock responseHeader, ref BchBlock requestHeader, byte* data, ref LidBlock lid, int dataLength);

        //Doubles with C - Safety_InitialiseAccess
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int InitialiseAccessDelegate(ref LidBlock lid, [MarshalAs(UnmanagedType.LPWStr)] string password, [MarshalAs(UnmanagedType.LPWStr)] string username);

        //Doubles with C - Safety_AccessControl
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int AccessControlDelegate(ref LidBlock lid, [MarshalAs(UnmanagedType.LPWStr)] string password, [MarshalAs(UnmanagedType.LPWStr)] string username);

        //Doubles with C - Safety_SessionControl
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SessionControlDelegate(ref LidBlock lid, bool startSession);

        //Doubles with C - Safety_Command
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private unsafe delegate int CommandDelegate(ref CidBlock cid, ref LidBlock lid, uint command, byte* data);

        //Doubles with C - Safety_GetDifferences
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private unsafe delegate int GetDifferencesDelegate(Difference* differences, IntPtr ptr1, IntPtr ptr2);

		//Doubles with C - Safety_GetDifferences
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private unsafe delegate int GetDifferencesDelegate2(Difference* differences, ref ExtendedConfig config1, IntPtr ptr2);

		//Doubles with C - Safety_GetDifferences
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private unsafe delegate int GetDifferencesDelegate3(Difference* differences, IntPtr ptr1, ref ExtendedConfig config2);

		//Doubles with C - Safety_GetDifferences
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private unsafe delegate int GetDifferencesDelegate4(Difference* differences, ref ExtendedConfig config1, ref ExtendedConfig config2);

		//Doubles with C - Safety_CheckConfiguration
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private unsafe delegate int CheckConfigurationDelegate(ref ExtendedConfig config, ConfigError* configErrors, bool isEncrypted);

        //Doubles with C - SignoffPopulateDatabase
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int PopulateSignoffDBDelegate(ref ExtendedConfig RPF, IntPtr PtrDatabase);

        //Doubles with C - SignoffExecute
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SignoffExecuteDelegate(IntPtr PtrDatabase);

        //Doubles with C - SignoffGetMenu
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SignoffGetMenuDelegate(UInt16 MenuNumber, ref DLLMenu MenuToPopulate, IntPtr PtrDatabase);

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so instances come only from GetInstance, which sets the runtime library path
        /// and runs Init before caching.
        /// </summary>
        private SafetyComponent()
		{

		}

		//version conversion
		private uint ConvertDllVersion(string vers)
		{
			// A null version string converts to 0, which Init rejects with an exception.
			if (vers == null)
			{
				return 0;
			}

			var splitVersion = vers.Split('.');
			uint outVersion = 0;
			uint weighting = 10000000;

			foreach(var component in splitVersion)
			{
				// PadLeft only lengthens, so a three-digit component such as "100" contributes
				// three digits and moves every later digit one place lower.
				string cpt = component.PadLeft(2, '0');

				for (var i = 0; i < cpt.Length; i++)
				{
					var index = cpt[i];
					outVersion = outVersion + (UInt32)Char.GetNumericValue(index) * weighting;
					// After eight digits the integer division reaches 0, so any digit beyond the
					// eighth adds nothing.
					weighting = weighting / 10;
				}
			}

			return (outVersion);
		}
		#endregion

		#region Properties

		/// <summary>
		/// True only when all fourteen core export lookups in Init returned a non-zero pointer; the
		/// signoff lookups do not affect it.
		/// </summary>
		public bool IsLoaded { get; private set; }

        /// <summary>
        /// Packed numeric form of the library's file version from ConvertDllVersion, for example
        /// 1030000 for 1.3.0.0. It is set before the library itself is loaded.
        /// </summary>
        public uint DllVersion { get; private set; }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Returns the cached instance for the path if one exists, and otherwise creates one and
        /// caches it only when Init succeeds. A failed load returns null and a missing version
        /// number throws, so neither is cached and the next call for that path tries again. Paths
        /// that differ only in case share one instance, and pathToGcc is ignored once a path is
        /// cached.
        /// </summary>
        public static SafetyComponent GetInstance(string pathToGcc, string pathToDll)
		{
			pathToDll = pathToDll.ToLower();

			//return instance from cache if we already have it
			if (_instanceCache.TryGetValue(pathToDll, out var instance))
			{
				return instance;
			}

			// The runtime library path is stored before Init runs, because Init loads that library
			// first.
			instance = new SafetyComponent { _pathToGccLibrary = pathToGcc };

			//initialise and add to cache
			if (instance.Init(pathToDll))
			{
				_instanceCache.Add(pathToDll, instance);
				return instance;
			}

			//return instance not in cache
			return null;
		}

        /// <summary>
        /// Loads the runtime library, checks the version, loads the safety library and resolves its
        /// exports. An empty dllPath skips all of that and leaves IsLoaded false, so false is
        /// returned.
        /// </summary>
        private bool Init(string dllPath)
        {
            //If a path to the Gcc version of the .dll is supplied, attempt to load it
            if (!String.IsNullOrEmpty(_pathToGccLibrary))
            {
                // Loaded before the safety library, so it is already in the process when that
                // library loads; the returned handle is neither kept nor checked.
                NativeMethods.LoadLibrary(_pathToGccLibrary);
            }

            if (!string.IsNullOrEmpty(dllPath))
            {
                // Dll version safety check
                var dllVersion = FileVersionInfo.GetVersionInfo(dllPath).FileVersion;
                // The version is read from the file before it is loaded, so an unversioned file
                // throws instead of returning false.
                DllVersion = this.ConvertDllVersion(dllVersion);
                if (DllVersion == 0)
                {
                    throw new Exception("Safety DLL could not be loaded due to it lacking a version number!");
                }

                // A zero handle means the load failed; returning false keeps the instance out of
                // the cache.
                _dll = NativeMethods.LoadLibrary(dllPath);
                if (_dll == IntPtr.Zero)
                {
                    return false;
                }

                //Store pointers and marshalled delegates to all needed functions from the DLL here
                _encryptFn = this.GetFunction<EncryptDelegate>("Encrypt");
                _decryptFn = this.GetFunction<DecryptDelegate>("Decrypt");
                _getCRC64Fn = this.GetFunction<GetCRC64Delegate>("GetCRC64");
                _createBCHeadersFn = this.GetFunction<CreateBCHeadersDelegate>("CreateBCHeaders");
                _checkBCHeadersFn = this.GetFunction<CheckBCHeadersDelegate>("CheckBCHeaders");
                _initialiseAccessFn = this.GetFunction<InitialiseAccessDelegate>("InitialiseAccess");
                _accessControlFn = this.GetFunction<AccessControlDelegate>("AccessControl");
                _sessionControlFn = this.GetFunction<SessionControlDelegate>("SessionControl");
                _commandFn = this.GetFunction<CommandDelegate>("Command");
                // The same export is bound four times under different signatures, so each
                // configuration argument can be passed either as a ref ExtendedConfig or as a null
                // pointer. GetDifferences picks the binding by which wrappers are null.
                _getDifferencesFn = this.GetFunction<GetDifferencesDelegate>("GetDifferences");
                _getDifferencesFn2 = this.GetFunction<GetDifferencesDelegate2>("GetDifferences");
                _getDifferencesFn3 = this.GetFunction<GetDifferencesDelegate3>("GetDifferences");
                _getDifferencesFn4 = this.GetFunction<GetDifferencesDelegate4>("GetDifferences");
                _checkConfigurationFn = this.GetFunction<CheckConfigurationDelegate>("CheckConfiguration");

                // Evaluated before the signoff lookups, so only the fourteen lookups above count
                // toward IsLoaded.
                var loadOKFlag = DllLoadPtrs.All(ptr => ptr != IntPtr.Zero);
                IsLoaded = loadOKFlag;

                if (DllVersion >= 1030000)
                {
                    _SignoffPopulateDatabaseFn = this.GetFunction<PopulateSignoffDBDelegate>("SignoffPopulateDatabase");
                    _SignoffExecute = this.GetFunction<SignoffExecuteDelegate>("SignoffExecute");
                    _SignoffGetMenuFn = this.GetFunction<SignoffGetMenuDelegate>("SignoffGetMenu");
                }

                if (!IsLoaded)
                {
                    // A library that lacks any core export is released, and Init returns false so
                    // the instance is not cached.
                    NativeMethods.FreeLibrary(_dll);
                }
            }

            return IsLoaded;
        }

        /// <summary>
        /// Every GetProcAddress result in lookup order, including zeros for missing exports; Init
        /// tests the list to set IsLoaded.
        /// </summary>
        List<IntPtr> DllLoadPtrs = new List<IntPtr>();

        /// <summary>
        /// Looks up an export by name in _dll, records the pointer, and returns a delegate of type
        /// T, or null when the export is absent.
        /// </summary>
        private T GetFunction<T>(string name) where T : class
        {
            //For Debugging - Keeps track of which functions have been loaded (and which don't load)
            IntPtr fPtr = NativeMethods.GetProcAddress(_dll, name);

            DllLoadPtrs.Add(fPtr);

            if (fPtr != IntPtr.Zero)
            {
                return GetDelegateForFunctionPointer<T>(fPtr);
            }
            return default(T);
        }

        /// <summary>
        /// Turns a native function pointer into a delegate of type T. T is one of the
        /// UnmanagedFunctionPointer delegates above, so the call uses the Cdecl convention.
        /// </summary>
        private static T GetDelegateForFunctionPointer<T>(IntPtr fn)
			where T : class
		{
			return Marshal.GetDelegateForFunctionPointer(fn, typeof(T)) as T;
		}

		#endregion

		#region General Functions

		//Used by the next method (the one that deals with cstructs, i.e. the CfgWrapperCpp)
		internal unsafe EncryptResult Encrypt(byte[] plainBytes, out byte[] crypticBytes, LidBlock lid = default(LidBlock))
		{
			// The output buffer is the same length as the input. The native call writes into it in
			// place. Without a login's block the default lidblock is passed.
			crypticBytes = new byte[plainBytes.Length];
			// fixed pins both arrays so the garbage collector cannot move them while the native
			// code reads and writes through the pointers.
			fixed (byte* encryptedDataBp = crypticBytes)
			fixed (byte* plainDataBp = plainBytes)
			{
				return (EncryptResult)_encryptFn(encryptedDataBp, plainDataBp, ref lid, plainBytes.Length);
			}
		}

		/// <summary>
		/// Serialises the struct to bytes, encrypts them under the default login block and reads
		/// the encrypted bytes back into the same struct layout. On any result other than Success,
		/// a zeroed T is returned instead.
		/// </summary>
		internal T Encrypt<T>(T plainItem)
			where T : struct
		{
			T castItem;

			//possible exceptions thrown...? e.g. IOException due to memstream...
			var plainBytes = StructWrapper<T>.ConvertStructToBytes(plainItem);
			byte[] crypticBytes;
			var encryptResult = Encrypt(plainBytes, out crypticBytes);

            if (encryptResult == EncryptResult.Success)
            {
            	castItem = StructWrapper<T>.ConvertBytesToStruct(crypticBytes);
            }
            else
            {
            	castItem = new T();
            }
            return castItem;
        }

		/// <summary>
		/// Encrypts a raw configuration into the extended configuration block a module takes, under the given
		/// login: the block carries the login's identities, and the native library fills in its signature.
		/// On any result other than no errors the extended configuration is null.
		/// </summary>
		public EncryptResult Encrypt(RawConfigWrapper rawConfig, LidWrapper lidWrapper, out ExtendedConfigWrapper extendedConfig)
		{
			// Without a wrapper, an all-default login block is used. The block's identities are
			// copied into the configuration before encryption.
			LidBlock lid = lidWrapper?.Content ?? new LidBlock();
			var plainConfig = new ExtendedConfig
			{
				RawConfig = rawConfig.Content,
				Padding1 = new byte[4],
				Padding2 = new byte[3],
				LidBlockId = lid.BlockId,
				LoginId = lid.LoginId,
				ModuleId = lid.ModuleId
			};
			byte[] plainBytes = StructWrapper<ExtendedConfig>.ConvertStructToBytes(plainConfig);
			// The login block whose identities were copied into the configuration is also the one
			// passed to the native call.
			EncryptResult result = Encrypt(plainBytes, out byte[] crypticBytes, lid);

			extendedConfig = result == EncryptResult.NoErrors ? new ExtendedConfigWrapper(crypticBytes) : null;
			return result;
		}

        /// <summary>
        /// Pins the array and returns the native 64-bit CRC computed over all of its bytes.
        /// </summary>
        public ulong GetCrc64(byte[] bytes)
		{
			unsafe
			{
				fixed (byte* bp = bytes)
				{
					return _getCRC64Fn(bp, bytes.Length);
				}
			}
		}

        /// <summary>
        /// blockheaders's content in the bchWrapper will be filled, and the result is to tell if the method is ok
        /// </summary>
        public CreateBcHeadersResult CreateBcHeaders(ref BchWrapper bchWrapper, byte[] data, LidWrapper lidWrapper, int messageId = 0)
        {
            var dataLength = data != null ? data.Length : 0; // length of data, could be 0 so we need the if statement

            // A null wrapper is replaced with an empty one. Because the parameter is ref, the
            // caller gets it back holding the header the native call filled in.
            if (bchWrapper == null)
            {
                bchWrapper = new BchWrapper();
            }

            unsafe
            {
                // For a null or empty array, fixed yields a null pointer, which is passed together
                // with a length of 0.
                fixed (byte* dataBp = data)
                {
                    // bchWrapper.Content is of type BchBlock
                    return (CreateBcHeadersResult)_createBCHeadersFn(ref bchWrapper.Content, dataBp, ref lidWrapper.Content, dataLength, messageId);
                }
            }
        }

        /// <summary>
        /// Passes the response and request headers, the data and the login block to the native
        /// header check, and returns its code as a CheckBcHeadersResult. Null or empty data throws
        /// before the native call.
        /// </summary>
        public CheckBcHeadersResult CheckBcHeaders(BchWrapper responseBchWrapper, BchWrapper requestBchWrapper, byte[] data, LidWrapper lidWrapper)
		{
            if (data == null || data.Length == 0) // in the packet there should never be 0 bytes of data
            {
                throw new ArgumentException("Data should be a non-empty byte array", "data");
            }

            var dataLength = data.Length;

            unsafe
			{
				fixed (byte* dataBp = data)
				{
					return (CheckBcHeadersResult)_checkBCHeadersFn(ref responseBchWrapper.Content, ref requestBchWrapper.Content, dataBp, ref lidWrapper.Content, dataLength);
				}
			}
		}

		#endregion

		#region Secure Functions

        //lidWrapper's content in the lidWrapper will be populated
		public InitialiseAccessResult InitialiseAccess(ref LidWrapper lidWrapper, BasicLogin login)
		{
			//could possibly throw an exception
			Requires.NotNull(login, "login");

			// A null wrapper is replaced, and the caller receives it back through ref with the
			// block the native call populated.
			if (lidWrapper == null)
			{
				lidWrapper = new LidWrapper();
			}

			// The password goes before the username to match the parameter order declared in
			// InitialiseAccessDelegate.
			return (InitialiseAccessResult)_initialiseAccessFn(ref lidWrapper.Content, login.Password, login.Username);
		}

        /// <summary>
        /// Runs the native access check with the given credentials on an existing login block. The
        /// block is passed by ref, so the native side can update it.
        /// </summary>
        public AccessControlResult AccessControl(LidWrapper lidWrapper, BasicLogin login)
        {
            Requires.NotNull(lidWrapper, "lidWrapper");
            Requires.NotNull(login, "login");

            return (AccessControlResult)_accessControlFn(ref lidWrapper.Content, login.Password, login.Username);
        }

        /// <summary>
        /// Starts or ends a native session on the login block, as startSession selects; the block
        /// is passed by ref.
        /// </summary>
        public SessionControlResult SessionControl(LidWrapper lidWrapper, bool startSession)
        {
            return (SessionControlResult)_sessionControlFn(ref lidWrapper.Content, startSession);
        }

        public CommandResult Command(TunnelCommandCode commandCode, out CidWrapper cidWrapper, LidWrapper lidWrapper = null, byte[] data = null)
        {
            return Command((uint)commandCode, out cidWrapper, lidWrapper, data);
        }

        /// <summary>
        /// commandData is shifted past the low eight bits and added to the code. For example, code
        /// 5 with data 3 gives 5 + 3 * 256 = 773. The two parts stay separate only while the code
        /// fits in the low byte, and the top eight bits of commandData are shifted out.
        /// </summary>
        public CommandResult Command(TunnelCommandCode commandCode, uint commandData, out CidWrapper cidWrapper, LidWrapper lidWrapper = null, byte[] data = null)
        {
			return Command((uint)commandCode + (commandData << 8), out cidWrapper, lidWrapper, data);
		}

		//These methods use overloading to classify the different command types and increase readability.
		public CommandResult Command(MenuCommandCode commandCode, out CidWrapper cidWrapper, LidWrapper lidWrapper)
		{
			return Command((uint)commandCode, out cidWrapper, lidWrapper, null);
		}
		public CommandResult Command(MenuCommandCode commandCode, uint commandData, out CidWrapper cidWrapper, LidWrapper lidWrapper)
		{
			return Command((uint)commandCode + (commandData << 8), out cidWrapper, lidWrapper, null);
		}
		/// <summary>
		/// Each menu overload passes either a login block or data; the other is null, and the
		/// private overload supplies a default for it.
		/// </summary>
		public CommandResult Command(MenuCommandCode commandCode, out CidWrapper cidWrapper, byte[] data)
		{
			return Command((uint)commandCode, out cidWrapper, null, data);
		}

		/// <summary>
		/// Every public Command overload ends here. A fresh CidWrapper receives the native reply,
		/// and a missing login block or data is replaced with a default before pinning.
		/// </summary>
		private unsafe CommandResult Command(uint commandCode, out CidWrapper cidWrapper, LidWrapper lidWrapper, byte[] data)
		{
			cidWrapper = new CidWrapper();

			if (lidWrapper == null)
			{
				// With no login, a default block is encrypted through Encrypt<T>; if that
				// encryption fails, the block stays all-default.
				var default_lid_block = Encrypt(default(LidBlock));
				lidWrapper = new LidWrapper { Content = default_lid_block };
			}

			if (data == null)
			{
				// A one-byte buffer gives fixed a non-null pointer, because a null array would pin
				// to a null pointer.
				data = new byte[1];
			}
			fixed (byte* dataBp = data)
			{
				return (CommandResult)_commandFn(ref cidWrapper.Content, ref lidWrapper.Content, commandCode, dataBp);
			}
		}
        #region Signoff functions

        public int SignoffPopulateDatabase(ref ExtendedConfigWrapper RPFWrapper, IntPtr PtrDatabase)
        {
            try
            {
                int result = this._SignoffPopulateDatabaseFn(ref RPFWrapper.Content, PtrDatabase);
                return result;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public int SignoffExecute(IntPtr PtrDatabase)
        {
            try
            {
                var result = this._SignoffExecute(PtrDatabase);
                return result;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Asks the native library to fill MenuToPopulate for the given menu number from the
        /// database, passing the menu by ref.
        /// </summary>
        public int SignoffGetMenu(UInt16 MenuNumber, ref DLLMenu MenuToPopulate, IntPtr PtrDatabase)
        {
            try
            {
                var result = this._SignoffGetMenuFn(MenuNumber, ref MenuToPopulate, PtrDatabase);
                return result;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
        #endregion
        #endregion

        #region Local functions

        /// <summary>
        /// Compares two encrypted configurations in the native library, either of which may be
        /// null, and returns the entries it wrote into a fixed-size buffer.
        /// </summary>
        public unsafe GetDifferencesResult GetDifferences(out DifferenceWrapper[] differenceWrappers, ExtendedConfigWrapper configWrapper1, ExtendedConfigWrapper configWrapper2)
        {
            // The native function is not told the buffer size, so the buffer is allocated at the
            // largest count this code allows, 2000 entries.
            var max = GetMaximumNumberOfDifferences();
            var differences = new Difference[max];

            fixed (Difference* differenceBufferPointer = differences)
            {
                int numOfDifferences;

                // Which wrappers are null selects which of the four bindings of the same export is
                // called, with IntPtr.Zero standing for a missing configuration.
                if (configWrapper1 == null && configWrapper2 == null)
                {
                    numOfDifferences =  _getDifferencesFn(differenceBufferPointer, IntPtr.Zero, IntPtr.Zero);
                }
                else if(configWrapper1 != null && configWrapper2 == null)
                {
                    numOfDifferences = _getDifferencesFn2(differenceBufferPointer, ref configWrapper1.Content, IntPtr.Zero);
                }
                else if (configWrapper1 == null && configWrapper2 != null)
                {
                    numOfDifferences = _getDifferencesFn3(differenceBufferPointer, IntPtr.Zero, ref configWrapper2.Content);
                }
                else
                {
                    numOfDifferences = _getDifferencesFn4(differenceBufferPointer, ref configWrapper1.Content, ref configWrapper2.Content);
                }

                // The native return value only becomes the result status; the entries are found by
                // scanning the buffer, not by this value.
                var result = new GetDifferencesResult(numOfDifferences);

                if (result.IsSuccess)
                {
                    var differenceList = new List<DifferenceWrapper>();

                    // Scanning stops at the first entry whose menu or parameter number is not
                    // positive. The array starts zeroed, so the first unwritten slot ends the
                    // loop, and at most 2000 entries are read.
                    for (int i = 0; i < max; i++)
                    {
                        var difference = differences[i];

                        //iterate until the first difference is empty, as there is no more differences after this
                        if (difference.MenuNumber <= 0 || difference.ParNumber <= 0)
                        {
                            break;
                        }

                        var wrapper = new DifferenceWrapper(difference);
                        differenceList.Add(wrapper);
                    }
                    differenceWrappers = differenceList.ToArray();

                }
                else
                {
                    // On failure an empty array is returned rather than null, so callers can
                    // always enumerate it.
                    differenceWrappers = new DifferenceWrapper[0];
                }

                return result;
            }
        }

        /// <summary>
        /// Validates an encrypted configuration in the native library and collects up to 256 error
        /// entries. isEncrypted is always passed as true.
        /// </summary>
        public unsafe CheckConfigurationResult CheckConfiguration(out ConfigErrorWrapper[] configErrorWrappers, ExtendedConfigWrapper configWrapper)
        {
            var configErrors = new ConfigError[256];

            fixed (ConfigError* configErrorBp = configErrors)
            {
                var result = new CheckConfigurationResult(_checkConfigurationFn(ref configWrapper.Content, configErrorBp, true)); 

                // Errors are collected whatever the result says, stopping at the first entry with
                // a non-positive code or location.
                var configErrorList = new List<ConfigErrorWrapper>();

                for (int i = 0; i < configErrors.Length; i++)
                {
                    var configError = configErrors[i];

                    //iterate until the first error is empty, as there are no more errors after this
                    if (configError.ErrorCode <= 0 || configError.Location <= 0)
                    {
                        break;
                    }
                    var wrapper = new ConfigErrorWrapper(configError);
                    configErrorList.Add(wrapper);
                }

                configErrorWrappers = configErrorList.ToArray();
                return result;
            }
        }

        /// <summary>
        /// Size of the buffer GetDifferences allocates for the native call.
        /// </summary>
        private static int GetMaximumNumberOfDifferences()
        {
            return 2000;
        }

        //this function create default lidwrapper instance
        public LidWrapper CreateLid(uint blockId, SecurityId loginId, SecurityId moduleId)
        {
			// Builds a login block from the given identities, then runs a session-control call
			// with startSession false and an access check with empty credentials on it. Both
			// native return codes are discarded.
			var lidBlock = new LidBlock
			{
				BlockId = blockId,
				LoginId = loginId,
				ModuleId = moduleId
			};

			var result = new LidWrapper { Content = lidBlock };

			//Note that the inputs are not checked, despite it being a public method

            _sessionControlFn(ref result.Content, false);
            // Runs after the session call, on the block that call may have changed through ref.
            _accessControlFn(ref result.Content, string.Empty, string.Empty);

            return result;
        }

        #endregion
    }
}
