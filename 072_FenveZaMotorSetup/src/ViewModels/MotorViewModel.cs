/*
 * Wraps one IMotor for display in the selection list and builds its one-line summary. Each summary
 * part is formatted on first read and cached in a backing field; none of them is ever reset.
 * ToString joins the cached parts after the manufacturer and model. Power factor and frequency are
 * read by reflection because IMotor does not expose them.
 */
using System.Windows.Input;
using FenveZa.DeviceSelectionControls.ViewModels;
using FenveZa.Mechanical.Motors;

namespace FenveZa.MotorSetup.ViewModels
{
    public class MotorViewModel : EntityViewModel
    {
        #region Constructors

        public MotorViewModel(IMotor motor, ICommand addCommand = null, ICommand removeCommand = null) : base(motor, addCommand, removeCommand)
        {
        }

        // Required for designer
        public MotorViewModel() : base((IMotor)null, null, null)
        {
        }

        #endregion Constructors

        #region Properties

        #region Format summary

        // Backing fields for the format summary properties
        private string _poles;
        private string _speed;
        private string _voltage;
        private string _currentNominal;
        private string _powerFactor;
        private string _frequency;

        private string _string;

        /// <summary>
        /// A zero pole count gives an empty string, which is not cached, so the check repeats on
        /// each read.
        /// </summary>
        public string Poles => _poles ?? (Motor?.Poles == 0 ? "" : _poles = $"{Motor.Poles} poles");
        /// <summary>
        /// The "0" format rounds the speed to a whole number, so 1450.6 becomes "1451rpm".
        /// </summary>
        public string Speed => _speed ?? (_speed = $"{Motor.Speed:0}rpm");
        public string Voltage => _voltage ?? (_voltage = $"{Motor.Voltage}V");
        /// <summary>
        /// "0.###" keeps at most three decimals and drops trailing zeros, so 2.5 gives "2.5A" and
        /// 1.23456 gives "1.235A".
        /// </summary>
        public string CurrentNominal => _currentNominal ?? (_currentNominal = $"{Motor.CurrentNominal:0.###}A");
        public string PowerFactor => _powerFactor ?? (_powerFactor = MotorPowerFactor.HasValue ? $"{MotorPowerFactor} PF" : string.Empty);
        /// <summary>
        /// Looks up a public PowerFactor property on the runtime type. A missing property, a null
        /// value or a non-decimal value all give null, and the summary part is then empty.
        /// </summary>
        private decimal? MotorPowerFactor => Motor?.GetType().GetProperty("PowerFactor")?.GetValue(Motor, null) as decimal?;
        public string Frequency => _frequency ?? (_frequency = MotorFrequency.HasValue ? $"{MotorFrequency} Hz" : string.Empty);
        private decimal? MotorFrequency => Motor?.GetType().GetProperty("Frequency")?.GetValue(Motor, null) as decimal?;

        #endregion Format summary

        public IMotor Motor => Get<IMotor>("Entity");

        #endregion Properties

        #region Standard methods

        public override string ToString()
        {
            // Empty parts still add separators, so a motor with no power factor or frequency
            // leaves double spaces in the text.
            return _string ?? (_string = string.Join(" ", ManufacturerAndModel, Poles, Speed, Voltage, CurrentNominal, PowerFactor, Frequency));
        }

        #endregion Standard methods
    }
}
