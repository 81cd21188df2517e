using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Common;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Strings;
using FenveZa.Virgo.UI.Views.GT8.Ramps.Views;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.Ramps.ViewModels
{
	/// <summary>
	/// Provides HMI view with services to display and control GT8 ramps.
	/// </summary>
	[ExportDriveView("Virgo.UI.Views.GT8.Ramps")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class RampsViewModel : DriveViewModelBase, Data.ICommitData
	{
		/// <summary>
		/// Field for reference of Ramp View.
		/// </summary>
		private RampsView _rv;

		/// <summary>
		/// Field of commit data
		/// </summary>
		private bool _committingData;

		/// <summary>
		/// S Ramp Mode option integer value
		/// </summary>
		private int _srampmodeint;

		/// <summary>
		/// S Ramp Mode parameter
		/// </summary>
		private RampsParameterVm _srampMode;

		/// <summary>
		/// Rate units parameter
		/// </summary>
		private RampsParameterVm _rateUnits;

		/// <summary>
		/// Current acceleration value
		/// </summary>
		private double _accval;

		/// <summary>
		/// Current deceleration value
		/// </summary>
		private double _decval;

		/// <summary>
		/// S Ramp Enable parameter
		/// </summary>
		private RampsParameterVm _sramp;

		/// <summary>
		/// Ramp up rate parameters
		/// </summary>
		private RampsParameterVm _acc1;
		private RampsParameterVm _acc2;
		private RampsParameterVm _acc3;
		private RampsParameterVm _acc4;
		private RampsParameterVm _acc5;
		private RampsParameterVm _acc6;
		private RampsParameterVm _acc7;
		private RampsParameterVm _acc8;
		private RampsParameterVm _accj;

		/// <summary>
		/// Ramp down rate parameters
		/// </summary>
		private RampsParameterVm _dec1;
		private RampsParameterVm _dec2;
		private RampsParameterVm _dec3;
		private RampsParameterVm _dec4;
		private RampsParameterVm _dec5;
		private RampsParameterVm _dec6;
		private RampsParameterVm _dec7;
		private RampsParameterVm _dec8;
		private RampsParameterVm _decj;

		/// <summary>
		/// Maximum rate parameters
		/// </summary>
		private RampsParameterVm _maxaccelratepar;
		private RampsParameterVm _maxRate1Par;
		private RampsParameterVm _maxRate2Par;
		private RampsParameterVm _maxRate3Par;
		private RampsParameterVm _maxRate4Par;

		/// <summary>
		/// S ramp mode list
		/// </summary>
		private readonly List<string> _srmodeList = new List<string>();

		/// <summary>
		/// Rate units list
		/// </summary>
		private readonly List<string> _rateunitsList = new List<string>();

		/// <summary>
		/// STD and S Ramp Up Rates Array
		/// </summary>
		private readonly double[] _accrates = new double[9];

		/// <summary>
		/// STD and S Ramp Down Rates Array
		/// </summary>
		private readonly double[] _decrates = new double[9];

		/// <summary>
		/// Field for Logger
		/// </summary>
		private readonly Logger _log = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Initializes a new instance of the <see cref="RampsViewModel"/> class.
		/// </summary>
		public RampsViewModel()
		{
			// Tabs are numbered from 1 and the rate setters index with RampTab - 1, so tab 1 maps
			// to ramp 1 (index 0) and tab 9 to jog (index 8). A tab outside 1..9 lets
			// AccelerationRate and DecelerationRate store their value without writing any
			// parameter.
			RampTab = 1;
		}

		/// <summary>
		/// Gets Drive Mode.
		/// </summary>
		internal DriveModes DriveMode { get; private set; }

		/// <summary>
		/// Gets or sets the Ramp Mode Index.
		/// </summary>
		public RampsParameterVm RampModeIndex { get; set; }

		/// <summary>
		/// Gets or sets the Ramp Enable parameter.
		/// </summary>
		public RampsParameterVm RampsEnable { get; set; }

		/// <summary>
		/// Gets S ramp mode list
		/// </summary>
		public List<string> SRampModes
		{
			get { return _srmodeList; }
		}

		/// <summary>
		/// Gets or sets the S Ramp Mode Option integer value.
		/// Value depends on which of the three radio buttons are selected.
		/// </summary>
		public int SrampModeInt
		{
			get { return _srampmodeint; }
			set
			{
				_srampmodeint = value;
				// Values other than 0, 1 or 2 are still stored, but they leave the three option
				// flags as they were.
				switch (value)
				{
					case 0: SrampMode1 = true;
						SrampMode2 = false;
						SrampMode3 = false;
						break;
					case 1: SrampMode1 = false;
						SrampMode2 = true;
						SrampMode3 = false;
						break;
					case 2: SrampMode1 = false;
						SrampMode2 = false;
						SrampMode3 = true;
						break;
					default:
						break;
				}

				// The option flags are auto-properties that raise nothing themselves, so their
				// change events are raised here.
				RaisePropertyChanged("SrampMode1");
				RaisePropertyChanged("SrampMode2");
				RaisePropertyChanged("SrampMode3");
				if (_rv != null && _rv.Src1 != null)
				{
					// Src1 is given the current maximum before it re-initialises, so
					// MaxAccelRatePar must already be set whenever the view and Src1 exist.
					_rv.Src1.MaxAccelRate = MaxAccelRatePar.DoubleValue;
					_rv.Src1.Initialize();
				}

				if (_rv != null && _rv.Src2 != null)
				{
					_rv.Src2.Initialize();
				}
			}
		}

		/// <summary>
		/// Gets or sets the S Ramp Mode Index.
		/// </summary>
		public RampsParameterVm SRampModeIndex
		{
			get { return _srampMode; }
			set
			{
				_srampMode = value;
				// The value must be non-null. SrampModeInt is set through its setter so the option
				// flags and graphs follow the parameter.
				SrampModeInt = value.Value.AsInt;
				// The SrampModeInt setter does not raise its own change, so it is raised here.
				RaisePropertyChanged("SrampModeInt");
			}
		}

		/// <summary>
		/// Gets rate units list.
		/// </summary>
		public List<string> RateUnitsList
		{
			get { return _rateunitsList; }
		}

		/// <summary>
		/// Gets or sets the rate units Index.
		/// </summary>
		public RampsParameterVm RateUnitsIndex
		{
			get { return _rateUnits; }
			set
			{
				_rateUnits = value;

				// Set the units label depending on the drive mode.
				if (DriveMode == DriveModes.OpenLoop)
				{
					AccUnits = _rateUnits.Value == (PValue)0m ? SR.AccUnits1 : SR.AccUnits5;
				}
				else
				{
					AccUnits = _rateUnits.Value == (PValue)0m ? SR.AccUnits3 : SR.AccUnits6;
				}

				RaisePropertyChanged("AccUnits");
				// Once a view is attached, Rc1, Src1 and Src2 are all used without null checks.
				// Only Rc1 is redrawn here.
				if (_rv != null)
				{
					_rv.Rc1.RateUnits = value.Value.AsInt;
					_rv.Src1.RateUnits = value.Value.AsInt;
					_rv.Src2.RateUnits = value.Value.AsInt;
					_rv.Rc1.accSecs.Text = AccUnits;
					_rv.Src1.accSecs.Text = AccUnits;
					// Src2 shows its units through Content rather than Text.
					_rv.Src2.accSecs.Content = AccUnits;
					_rv.Rc1.decSecs.Text = AccUnits;
					_rv.Src1.decSecs.Text = AccUnits;
					_rv.Src2.decSecs.Content = AccUnits;
					_rv.Rc1.DrawCanvas();
				}
			}
		}

		/// <summary>
		/// Gets or sets the Standard Ramp Nom Voltage.
		/// </summary>
		public RampsParameterVm StdRampVoltage { get; set; }

		/// <summary>
		/// Gets or sets the maximum speed reference value
		/// </summary>
		public double MaxRef { get; set; }

		/// <summary>
		/// Gets or sets the minimum speed reference limit value
		/// </summary>
		public double MinRef { get; set; }

		/// <summary>
		/// Gets or sets the Standard and S-Ramp Acceleration Value.
		/// Acceleration Rate values are stored in Acceleration rates array and Value property is set to the group selected by the
		/// user.
		/// </summary>
		public double AccelerationRate
		{
			get { return _accval; }
			set
			{
				_accval = value;
				// The value goes only to the parameter for the selected tab, keeping that
				// parameter's precision. The per-ramp arrays are not touched; SaveRates and
				// UpdateRates keep those in step.
				switch (RampTab - 1)
				{
					case 0:
						AccRate1.Value = new PValue(value, AccRate1.Value.Precision);
						break;
					case 1:
						AccRate2.Value = new PValue(value, AccRate2.Value.Precision);
						break;
					case 2:
						AccRate3.Value = new PValue(value, AccRate3.Value.Precision);
						break;
					case 3:
						AccRate4.Value = new PValue(value, AccRate4.Value.Precision);
						break;
					case 4:
						AccRate5.Value = new PValue(value, AccRate5.Value.Precision);
						break;
					case 5:
						AccRate6.Value = new PValue(value, AccRate6.Value.Precision);
						break;
					case 6:
						AccRate7.Value = new PValue(value, AccRate7.Value.Precision);
						break;
					case 7:
						AccRate8.Value = new PValue(value, AccRate8.Value.Precision);
						break;
					case 8:
						AccRatej.Value = new PValue(value, AccRatej.Value.Precision);
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S-Ramp Deceleration Value.
		/// Deceleration Rate values are stored in Deceleration rates array and Value property is set to the group selected
		/// by the user.
		/// </summary>
		public double DecelerationRate
		{
			get { return _decval; }
			set
			{
				_decval = value;
				// Same tab mapping as AccelerationRate: tab 9 writes the jog down rate.
				switch (RampTab - 1)
				{
					case 0:
						DecRate1.Value = new PValue(value, DecRate1.Value.Precision);
						break;
					case 1:
						DecRate2.Value = new PValue(value, DecRate2.Value.Precision);
						break;
					case 2:
						DecRate3.Value = new PValue(value, DecRate3.Value.Precision);
						break;
					case 3:
						DecRate4.Value = new PValue(value, DecRate4.Value.Precision);
						break;
					case 4:
						DecRate5.Value = new PValue(value, DecRate5.Value.Precision);
						break;
					case 5:
						DecRate6.Value = new PValue(value, DecRate6.Value.Precision);
						break;
					case 6:
						DecRate7.Value = new PValue(value, DecRate7.Value.Precision);
						break;
					case 7:
						DecRate8.Value = new PValue(value, DecRate8.Value.Precision);
						break;
					case 8:
						DecRatej.Value = new PValue(value, DecRatej.Value.Precision);
						break;
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum Acceleration value
		/// </summary>
		public double AccelRateMax { get; set; }

		/// <summary>
		/// Gets or sets the maximum Deceleration value
		/// </summary>
		public double DecelRateMax { get; set; }

		/// <summary>
		/// Gets or sets the Ramp tab selected by the user
		/// </summary>
		public int RampTab { get; set; }

		/// <summary>
		/// Gets or sets the S Ramp Enable Parameter. S Ramp option is selected if this value is set to one else Standard Ramp is set.
		/// </summary>
		public RampsParameterVm SrampEnable
		{
			get { return _sramp; }
			set
			{
				_sramp = value;
				RaisePropertyChanged("SrampEnable");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether no percentage is selected as the S Ramp Mode Option.
		/// </summary>
		public bool SrampMode1 { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether 1% is selected as the S Ramp Mode Option
		/// </summary>
		public bool SrampMode2 { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether 2% is selected as the S Ramp Mode Option
		/// </summary>
		public bool SrampMode3 { get; set; }

		/// <summary>
		/// Gets or sets the ramps units.
		/// </summary>
		public string AccUnits { get; set; }

		/// <summary>
		/// Gets or sets the S Ramp percentage parameter
		/// </summary>
		public RampsParameterVm SrampPercentPar { get; set; }

		/// <summary>
		/// Gets or sets the Time to accel to maximum before current limit is reached message.
		/// </summary>
		public string SrampAccTime { get; set; }

		/// <summary>
		/// Gets or sets the Time to decel to maximum before current limit is reached message.
		/// </summary>
		public string SrampDecTime { get; set; }

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Up Rate 1 Value. This value is stored in Accelarion Rate
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm AccRate1
		{
			get { return _acc1; }
			set
			{
				_acc1 = value;
				// The rate is copied when the parameter is assigned. Later edits reach the array
				// only through SaveRates or UpdateRates.
				_accrates[0] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Up Rate 2 Value. This value is stored in Accelarion Rate 
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm AccRate2
		{
			get { return _acc2; }
			set
			{
				_acc2 = value;
				_accrates[1] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Up Rate 3 Value. This value is stored in Accelarion Rate
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm AccRate3
		{
			get { return _acc3; }
			set
			{
				_acc3 = value;
				_accrates[2] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Up Rate 4 Value. This value is stored in Accelarion Rate
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm AccRate4
		{
			get { return _acc4; }
			set
			{
				_acc4 = value;
				_accrates[3] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Up Rate 5 Value. This value is stored in Accelarion Rate 
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm AccRate5
		{
			get { return _acc5; }
			set
			{
				_acc5 = value;
				_accrates[4] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Up Rate 6 Value. This value is stored in Accelarion Rate
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm AccRate6
		{
			get { return _acc6; }
			set
			{
				_acc6 = value;
				_accrates[5] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Up Rate 7 Value. This value is stored in Accelarion Rate
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm AccRate7
		{
			get { return _acc7; }
			set
			{
				_acc7 = value;
				_accrates[6] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Up Rate 8 Value. This value is stored in Accelarion Rate
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm AccRate8
		{
			get { return _acc8; }
			set
			{
				_acc8 = value;
				_accrates[7] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Jog Up Rate Value. This value is stored in Accelarion Rate
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm AccRatej
		{
			get { return _accj; }
			set
			{
				_accj = value;
				_accrates[8] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Down Rate 1 Value. This value is stored in Deceleration Rate
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm DecRate1
		{
			get { return _dec1; }
			set
			{
				_dec1 = value;
				_decrates[0] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Down Rate 2 Value. This value is stored in Deceleration Rate 
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm DecRate2
		{
			get { return _dec2; }
			set
			{
				_dec2 = value;
				_decrates[1] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Down Rate 3 Value. This value is stored in Deceleration Rate
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm DecRate3
		{
			get { return _dec3; }
			set
			{
				_dec3 = value;
				_decrates[2] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Down Rate 4 Value. This value is stored in Deceleration Rate 
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm DecRate4
		{
			get { return _dec4; }
			set
			{
				_dec4 = value;
				_decrates[3] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Down Rate 5 Value. This value is stored in Deceleration Rate 
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm DecRate5
		{
			get { return _dec5; }
			set
			{
				_dec5 = value;
				_decrates[4] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Down Rate 6 Value. This value is stored in Deceleration Rate 
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm DecRate6
		{
			get { return _dec6; }
			set
			{
				_dec6 = value;
				_decrates[5] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Down Rate 7 Value. This value is stored in Deceleration Rate 
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm DecRate7
		{
			get { return _dec7; }
			set
			{
				_dec7 = value;
				_decrates[6] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Ramp Down Rate 8 Value. This value is stored in Deceleration Rate 
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm DecRate8
		{
			get { return _dec8; }
			set
			{
				_dec8 = value;
				_decrates[7] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the Standard and S Ramp Jog Down Rate Value. This value is stored in Deceleration Rate 
		/// array after grabbing value from parameter datamodel
		/// </summary>
		public RampsParameterVm DecRatej
		{
			get { return _decj; }
			set
			{
				_decj = value;
				_decrates[8] = value.DoubleValue;
			}
		}

		/// <summary>
		/// Gets or sets the maximum Acceleration/Deceleration parameter for Open Loop Mode
		/// </summary>
		public RampsParameterVm MaxAccelRatePar
		{
			get { return _maxaccelratepar; }
			set
			{
				_maxaccelratepar = value;
				// Before SetRampView is called this setter only stores the parameter. Init-time
				// assignments therefore reach the graph only if the view was attached first.
				if (_rv != null && _rv.Src1 != null)
				{
					_rv.Src1.MaxAccelRate = _maxaccelratepar.DoubleValue;
					// Time to reach the maximum is the maximum divided by the rate, shown to three
					// decimals, e.g. 1500 / 400 shows "3.750 s".
					_rv.Src1.srAcctime.Text = (_rv.Src1.MaxAccelRate / _rv.Src1.AccelRate).ToString("F3") + " s";
					_rv.Src1.srDectime.Text = (_rv.Src1.MaxAccelRate / _rv.Src1.DecelRate).ToString("F3") + " s";
					_rv.Src1.Initialize();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum Acceleration/Deceleration parameter for Vector Mode Ramp 2
		/// </summary>
		public RampsParameterVm MaxRate1Par
		{
			get { return _maxRate1Par; }
			set
			{
				_maxRate1Par = value;
				if (_rv != null && _rv.Src2 != null)
				{
					// MaxRate1Par feeds MaxAccelRate1 and MaxRate2Par feeds MaxAccelRate2,
					// following the property names.
					_rv.Src2.MaxAccelRate1 = _maxRate1Par.DoubleValue;
					_rv.Src2.Initialize();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum Acceleration/Deceleration parameter for Vector Mode Ramp 1
		/// </summary>
		public RampsParameterVm MaxRate2Par
		{
			get { return _maxRate2Par; }
			set
			{
				_maxRate2Par = value;
				if (_rv != null && _rv.Src2 != null)
				{
					_rv.Src2.MaxAccelRate2 = _maxRate2Par.DoubleValue;
					_rv.Src2.Initialize();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum Acceleration/Deceleration parameter for Vector Mode Jog
		/// </summary>
		public RampsParameterVm MaxRate3Par
		{
			get { return _maxRate3Par; }
			set
			{
				_maxRate3Par = value;
				if (_rv != null && _rv.Src2 != null)
				{
					_rv.Src2.MaxAccelRate3 = _maxRate3Par.DoubleValue;
					_rv.Src2.Initialize();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum Acceleration/Deceleration parameter for Vector Mode Stop
		/// </summary>
		public RampsParameterVm MaxRate4Par
		{
			get { return _maxRate4Par; }
			set
			{
				_maxRate4Par = value;
				if (_rv != null && _rv.Src2 != null)
				{
					_rv.Src2.MaxAccelRate4 = _maxRate4Par.DoubleValue;
					_rv.Src2.Initialize();
				}
			}
		}

		/// <summary>
		/// Sets the Ramp View in ViewModel
		/// </summary>
		/// <param name="ramp"> Ramps View in view </param>
		public void SetRampView(RampsView ramp)
		{
			_rv = ramp;
		}

		/// <summary>
		/// Initialise ViewModel
		/// </summary>
		public override void Initialise()
		{
			_log.Trace("Initialise");
			base.Initialise();
			// The mode enum's value is cast through int, so the device enumeration and DriveModes
			// must share the same numbering.
			DriveMode = (DriveModes)(int)ViewDevice.Mode.Value;
			RampModeIndex = new RampsParameterVm(2, 4, ViewDevice);
			// Both lists are cleared first so a repeated Initialise does not duplicate entries.
			// The S ramp mode list holds one entry per caption of parameter 2.41.
			_srmodeList.Clear();

			foreach (IEnum srmode in ViewDevice.Parameter(2, 41).MnemonicCaptionList)
			{
				_srmodeList.Add(srmode.ToString());
			}

			// The backing field is set directly, bypassing the SrampModeInt setter, so no change
			// events fire and the graphs are not re-initialised here.
			_srampmodeint = 0;
			SrampMode1 = true;
			SrampMode2 = false;
			SrampMode3 = false;
			SrampEnable = new RampsParameterVm(2, 6, ViewDevice);
			StdRampVoltage = new RampsParameterVm(2, 8, ViewDevice);
			MaxRef = GetDoubleParamValue(1, 6);
			MinRef = GetDoubleParamValue(1, 7);

			// Get and Store Acceleration rates
			AccRate1 = new RampsParameterVm(2, 11, ViewDevice);
			AccRate2 = new RampsParameterVm(2, 12, ViewDevice);
			AccRate3 = new RampsParameterVm(2, 13, ViewDevice);
			AccRate4 = new RampsParameterVm(2, 14, ViewDevice);
			AccRate5 = new RampsParameterVm(2, 15, ViewDevice);
			AccRate6 = new RampsParameterVm(2, 16, ViewDevice);
			AccRate7 = new RampsParameterVm(2, 17, ViewDevice);
			AccRate8 = new RampsParameterVm(2, 18, ViewDevice);
			AccRatej = new RampsParameterVm(2, 19, ViewDevice);

			// Get and Store Deceleration Rates
			DecRate1 = new RampsParameterVm(2, 21, ViewDevice);
			DecRate2 = new RampsParameterVm(2, 22, ViewDevice);
			DecRate3 = new RampsParameterVm(2, 23, ViewDevice);
			DecRate4 = new RampsParameterVm(2, 24, ViewDevice);
			DecRate5 = new RampsParameterVm(2, 25, ViewDevice);
			DecRate6 = new RampsParameterVm(2, 26, ViewDevice);
			DecRate7 = new RampsParameterVm(2, 27, ViewDevice);
			DecRate8 = new RampsParameterVm(2, 28, ViewDevice);
			DecRatej = new RampsParameterVm(2, 29, ViewDevice);
			MaxAccelRatePar = new RampsParameterVm(2, 7, ViewDevice);

			// S Ramp Mode
			SrampPercentPar = new RampsParameterVm(2, 40, ViewDevice);

			// Vector Mode Parameters
			MaxRate1Par = new RampsParameterVm(2, 42, ViewDevice);
			MaxRate2Par = new RampsParameterVm(2, 43, ViewDevice);
			MaxRate3Par = new RampsParameterVm(2, 44, ViewDevice);
			MaxRate4Par = new RampsParameterVm(2, 45, ViewDevice);

			// Restore Rates
			RestoreRates(0);

			// Rate Units
			RateUnitsIndex = new RampsParameterVm(2, 39, ViewDevice);
			_rateUnits = RateUnitsIndex;
			_rateunitsList.Clear();
			if (DriveMode == DriveModes.OpenLoop)
			{
				_rateunitsList.Add(SR.RateUnits1);
				_rateunitsList.Add(SR.RateUnits2);
				AccUnits = _rateUnits.Value == (PValue)0m ? SR.AccUnits1 : SR.AccUnits5;
			}
			else
			{
				_rateunitsList.Add(SR.RateUnits3);
				_rateunitsList.Add(SR.RateUnits4);
				AccUnits = _rateUnits.Value == (PValue)0m ? SR.AccUnits3 : SR.AccUnits6;

				// Ramp Enable not present in Open Loop
				RampsEnable = new RampsParameterVm(2, 2, ViewDevice);
			}

			// Assigning the same parameter again runs the setter a second time, after the unit
			// list is filled, pushing units and labels to the view once more.
			RateUnitsIndex = _rateUnits;

			RaisePropertyChanged("AccUnits");
			if (DriveMode == DriveModes.OpenLoop)
			{
				// Units value 0 gives a fixed limit of 3200. Any other value scales it by the
				// maximum reference, e.g. MaxRef 1500 gives 3200 * 1500 / 100 = 48000 in open
				// loop. A missing reference parameter reads as 0 and makes the limit 0.
				AccelRateMax = _rateUnits.Value == (PValue)0m ? 3200 : 3200 * MaxRef / 100;
				DecelRateMax = _rateUnits.Value == (PValue)0m ? 3200 : 3200 * MaxRef / 100;
			}
			else
			{
				// Outside open loop the divisor is 1000, so MaxRef 1500 gives 4800.
				AccelRateMax = _rateUnits.Value == (PValue)0m ? 3200 : 3200 * MaxRef / 1000;
				DecelRateMax = _rateUnits.Value == (PValue)0m ? 3200 : 3200 * MaxRef / 1000;
			}

			BuildViewParameterList();
			_log.Trace("Initialise Complete");
		}

		/// <summary>
		/// Save current set rates and par rates depending on the selected ramp tab
		/// </summary>
		/// <param name="rate"> ramp selected by the user </param>
		public void SaveRates(int rate)
		{
			// rate must be 0..8. An index outside that range throws at the first array write and
			// the catch below leaves all rates unchanged.
			try
			{
				// Both the array slot and the matching parameter are updated, so switching tabs
				// and later commits see the same value.
				_accrates[rate] = AccelerationRate;
				_decrates[rate] = DecelerationRate;
				if (rate == 0)
				{
					AccRate1.Value = new PValue(AccelerationRate, AccRate1.Value.Precision);
				}
				else if (rate == 1)
				{
					AccRate2.Value = new PValue(AccelerationRate, AccRate2.Value.Precision);
				}
				else if (rate == 2)
				{
					AccRate3.Value = new PValue(AccelerationRate, AccRate3.Value.Precision);
				}
				else if (rate == 3)
				{
					AccRate4.Value = new PValue(AccelerationRate, AccRate4.Value.Precision);
				}
				else if (rate == 4)
				{
					AccRate5.Value = new PValue(AccelerationRate, AccRate5.Value.Precision);
				}
				else if (rate == 5)
				{
					AccRate6.Value = new PValue(AccelerationRate, AccRate6.Value.Precision);
				}
				else if (rate == 6)
				{
					AccRate7.Value = new PValue(AccelerationRate, AccRate7.Value.Precision);
				}
				else if (rate == 7)
				{
					AccRate8.Value = new PValue(AccelerationRate, AccRate8.Value.Precision);
				}
				else if (rate == 8)
				{
					AccRatej.Value = new PValue(AccelerationRate, AccRatej.Value.Precision);
				}

				if (rate == 0)
				{
					DecRate1.Value = new PValue(DecelerationRate, DecRate1.Value.Precision);
				}
				else if (rate == 1)
				{
					DecRate2.Value = new PValue(DecelerationRate, DecRate2.Value.Precision);
				}
				else if (rate == 2)
				{
					DecRate3.Value = new PValue(DecelerationRate, DecRate3.Value.Precision);
				}
				else if (rate == 3)
				{
					DecRate4.Value = new PValue(DecelerationRate, DecRate4.Value.Precision);
				}
				else if (rate == 4)
				{
					DecRate5.Value = new PValue(DecelerationRate, DecRate5.Value.Precision);
				}
				else if (rate == 5)
				{
					DecRate6.Value = new PValue(DecelerationRate, DecRate6.Value.Precision);
				}
				else if (rate == 6)
				{
					DecRate7.Value = new PValue(DecelerationRate, DecRate7.Value.Precision);
				}
				else if (rate == 7)
				{
					DecRate8.Value = new PValue(DecelerationRate, DecRate8.Value.Precision);
				}
				else if (rate == 8)
				{
					DecRatej.Value = new PValue(DecelerationRate, DecRatej.Value.Precision);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Restores currrent Acc/Dec rates and updates graph for the selected ramp
		/// </summary>
		/// <param name="rate"> ramp selected by the user </param>
		public void RestoreRates(int rate)
		{
			try
			{
				// Going through the properties also writes the restored values into the parameters
				// for the current RampTab.
				AccelerationRate = _accrates[rate];
				DecelerationRate = _decrates[rate];
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Updates Current set Rates with updated par rates
		/// </summary>
		/// <param name="rate"> ramp selected by the user </param>
		public void UpdateRates(int rate)
		{
			try
			{
				_log.Trace("UpdateRates start");
				// The arrays are reloaded from the parameters first, so the per-ramp store
				// reflects values read from the drive before the selected ramp is shown.
				_accrates[0] = AccRate1.DoubleValue;
				_accrates[1] = AccRate2.DoubleValue;
				_accrates[2] = AccRate3.DoubleValue;
				_accrates[3] = AccRate4.DoubleValue;
				_accrates[4] = AccRate5.DoubleValue;
				_accrates[5] = AccRate6.DoubleValue;
				_accrates[6] = AccRate7.DoubleValue;
				_accrates[7] = AccRate8.DoubleValue;
				_accrates[8] = AccRatej.DoubleValue;
				_decrates[0] = DecRate1.DoubleValue;
				_decrates[1] = DecRate2.DoubleValue;
				_decrates[2] = DecRate3.DoubleValue;
				_decrates[3] = DecRate4.DoubleValue;
				_decrates[4] = DecRate5.DoubleValue;
				_decrates[5] = DecRate6.DoubleValue;
				_decrates[6] = DecRate7.DoubleValue;
				_decrates[7] = DecRate8.DoubleValue;
				_decrates[8] = DecRatej.DoubleValue;
				// rate values outside 0..8 refresh the arrays but leave the editing fields
				// unchanged.
				if (rate == 0)
				{
					AccelerationRate = AccRate1.DoubleValue;
				}
				else if (rate == 1)
				{
					AccelerationRate = AccRate2.DoubleValue;
				}
				else if (rate == 2)
				{
					AccelerationRate = AccRate3.DoubleValue;
				}
				else if (rate == 3)
				{
					AccelerationRate = AccRate4.DoubleValue;
				}
				else if (rate == 4)
				{
					AccelerationRate = AccRate5.DoubleValue;
				}
				else if (rate == 5)
				{
					AccelerationRate = AccRate6.DoubleValue;
				}
				else if (rate == 6)
				{
					AccelerationRate = AccRate7.DoubleValue;
				}
				else if (rate == 7)
				{
					AccelerationRate = AccRate8.DoubleValue;
				}
				else if (rate == 8)
				{
					AccelerationRate = AccRatej.DoubleValue;
				}

				if (rate == 0)
				{
					DecelerationRate = DecRate1.DoubleValue;
				}
				else if (rate == 1)
				{
					DecelerationRate = DecRate2.DoubleValue;
				}
				else if (rate == 2)
				{
					DecelerationRate = DecRate3.DoubleValue;
				}
				else if (rate == 3)
				{
					DecelerationRate = DecRate4.DoubleValue;
				}
				else if (rate == 4)
				{
					DecelerationRate = DecRate5.DoubleValue;
				}
				else if (rate == 5)
				{
					DecelerationRate = DecRate6.DoubleValue;
				}
				else if (rate == 6)
				{
					DecelerationRate = DecRate7.DoubleValue;
				}
				else if (rate == 7)
				{
					DecelerationRate = DecRate8.DoubleValue;
				}
				else if (rate == 8)
				{
					DecelerationRate = DecRatej.DoubleValue;
				}

				_log.Trace("UpdateRates ends");
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Carry out actions required when the mode is changed for the device
		/// </summary>
		/// <param name="newMode">The new <see cref="DriveModes"/> mode for the device</param>
		public override void OnModeChange(IEnum newMode)
		{
			base.OnModeChange(newMode);
			// Only DriveMode and the bindings are refreshed here. Unit lists, labels, rate limits
			// and the view parameter list keep what Initialise built.
			DriveMode = (DriveModes)(int)ViewDevice.Mode.Value;
			RaiseAllPropertiesChanged();
		}

		/// <summary>
		/// Method to get double value of parameters.
		/// </summary>
		/// <param name="menu"> Parameter menu</param>
		/// <param name="param"> Parameter Number</param>
		/// <returns>Value of parameter</returns>
		private double GetDoubleParamValue(int menu, int param)
		{
			IParameter par = ViewDevice[menu, param];
			// A parameter the device does not have reads as 0.
			return par != null ? par.Value.AsDouble : 0;
		}

		/// <summary>
		/// Method to update the view parameter list.
		/// </summary>
		private void BuildViewParameterList()
		{
			// This list defines what CommitData writes and what IsDataModified checks. A parameter
			// left out is never committed or reported as changed.
			ViewParameters.Clear();
			if (DriveMode != DriveModes.OpenLoop)
			{
				ViewParameters.Add(RampsEnable);
			}

			// In open loop, RampModeIndex is the first entry, since RampsEnable is not added.
			ViewParameters.Add(RampModeIndex);
			ViewParameters.Add(SrampEnable);
			ViewParameters.Add(MaxAccelRatePar);
			ViewParameters.Add(StdRampVoltage);

			ViewParameters.Add(AccRate1);
			ViewParameters.Add(AccRate2);
			ViewParameters.Add(AccRate3);
			ViewParameters.Add(AccRate4);
			ViewParameters.Add(AccRate5);
			ViewParameters.Add(AccRate6);
			ViewParameters.Add(AccRate7);
			ViewParameters.Add(AccRate8);
			ViewParameters.Add(AccRatej);
			ViewParameters.Add(DecRate1);
			ViewParameters.Add(DecRate2);
			ViewParameters.Add(DecRate3);
			ViewParameters.Add(DecRate4);
			ViewParameters.Add(DecRate5);
			ViewParameters.Add(DecRate6);
			ViewParameters.Add(DecRate7);
			ViewParameters.Add(DecRate8);
			ViewParameters.Add(DecRatej);

			ViewParameters.Add(RateUnitsIndex);
			ViewParameters.Add(SrampPercentPar);

			// Vector Mode Parameters
			ViewParameters.Add(MaxRate1Par);
			ViewParameters.Add(MaxRate2Par);
			ViewParameters.Add(MaxRate3Par);
			ViewParameters.Add(MaxRate4Par);
		}

		/// <summary>
		/// Method to commit the data.
		/// </summary>
		/// <returns>The data commit result.</returns>
		public CommitDataResult CommitData()
		{
			CommitDataResult result = CommitDataResult.Succeeded;
			IsCommittingData = true;
			// Every parameter is committed even after one fails. Any negative Commit result marks
			// the whole commit as failed.
			foreach (RampsParameterVm par in ViewParameters.OfType<RampsParameterVm>())
			{
				if (par.Commit() < 0)
				{
					result = CommitDataResult.Failed;
				}
			}

			// IsCommittingData raises CommitPropertiesChanged once when set and once when cleared
			// around the loop.
			IsCommittingData = false;
			if (DataCommitted != null)
			{
				DataCommitted(this, new CommittedDataEventArgs(result));
			}

			// The outcome is reported only through DataCommitted; the return value is always None.
			return CommitDataResult.None;
		}

		/// <summary>
		/// Gets a value indicating whether data can be safely committed at the current point in time.
		/// </summary>
		public bool CanCommitData
		{
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether data has been modified since it was committed.
		/// </summary>
		public bool IsDataModified
		{
			get
			{
				// Only RampsParameterVm entries count, and the first dirty one ends the scan.
				foreach (RampsParameterVm par in ViewParameters.OfType<RampsParameterVm>())
				{
					if (par.IsDirty)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether data is being committed.
		/// </summary>
		public bool IsCommittingData
		{
			get
			{
				return _committingData;
			}

			private set
			{
				// The event fires only on an actual change, so repeated sets to the same value
				// stay silent.
				if (value != _committingData)
				{
					_committingData = value;
					if (CommitPropertiesChanged != null)
					{
						CommitPropertiesChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Occurs when the value of the commit data properties changes.
		/// </summary>
		public event EventHandler CommitPropertiesChanged;

		/// <summary>
		/// Occurs after a request to commit data has been executed.
		/// </summary>
		public event EventHandler<CommittedDataEventArgs> DataCommitted;
	}
}
