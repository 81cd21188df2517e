namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders
{
    /// <summary>
    /// Specifies the type of encoder.
    /// This indicates the feedback devices used and must match the physical feedback devices.
    /// For Sincos encoders see Sincos encoder defined on the <see cref="ViewModels.PositionInterfaceViewModel"/>.
    /// </summary>
    public enum EncoderType
    {
        /// <summary>
        /// No fitted encoder
        /// </summary>
        None = -1,

        /// <summary>
        /// AB encoder
        /// </summary>
        Ab = 0,

        /// <summary>
        /// Servo AB encoder
        /// </summary>
        AbServo = 3,
        
        /// <summary>
        /// FD encoder
        /// </summary>
        Fd = 1,
 
        /// <summary>
        /// Servo FD encoder
        /// </summary>
        FdServo = 4,

        /// <summary>
        /// FR encoder
        /// </summary>
        Fr = 2,

        /// <summary>
        /// Servo FR encoder
        /// </summary>
        FrServo = 5,

        /// <summary>
        /// SinCos encoder
        /// </summary>
        SinCos = 6,

        /// <summary>
        /// Sc HIPERFACE encoder
        /// </summary>
        ScHiper = 7,

        /// <summary>
        /// EnDAT encoder
        /// </summary>
        EnDat = 8,

        /// <summary>
        /// Sc EnDAT encoder
        /// </summary>
        ScEnDat = 9,

        /// <summary>
        /// SSI encoder
        /// </summary>
        Ssi = 10,

        /// <summary>
        /// Sc SSI encoder
        /// </summary>
        Scssi = 11,

        /// <summary>
        /// Sc Servo encoder
        /// </summary>
        ScServo = 12,

        /// <summary>
        /// BiSS encoder
        /// </summary>
        BiSs = 13,

        /// <summary>
        /// Resolver encoder
        /// </summary>
        Resolver = 14,

        /// <summary>
        /// Sc SC encoder
        ///  </summary>
        Scsc = 15,

        /// <summary>
        /// CommOnly encoder
        ///  </summary>
        CommOnly = 16,

        /// <summary>
        /// Sc BiSS encoder
        /// </summary>
        ScBiSs = 17,
    }
}
