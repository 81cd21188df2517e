namespace FenveZa.MotorSetup.Models
{
    /// <summary>
    /// The drive models' voltage classes, keyed by the model's rated voltage (<c>IModel.Voltage</c>). The tree names the
    /// classes but gives no values: they follow the drive voltage codes of device support's non-volatile data (110, 200,
    /// 400, 575 and 690 V), the two DC classes taken as the lowest and highest (chosen).
    /// </summary>
    public static class DriveModelAdvice
    {
        public const int VoltageClassLvdc = 110;
        public const int VoltageClassLow = 200;
        public const int VoltageClassMedium = 400;
        public const int VoltageClassHigh = 575;
        public const int VoltageClassHvdc = 690;
    }
}
