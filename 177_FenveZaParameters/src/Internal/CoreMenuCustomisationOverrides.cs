/*
 * Holds one set of nullable overrides for a parameter and writes only the overrides that are
 * present onto a Parameter. The Menu, Mode, Parameter, Region and Voltage keys are not read by
 * ApplyToParameter.
 */
using FenveZa.Parameters.Values;

namespace FenveZa.Parameters.Internal
{
    internal class CoreMenuCustomisationOverrides
    {
        #region Properties

        public uint? Default { get; set; }

        public uint? Maximum { get; set; }

        public int Menu { get; set; }

        public uint? Minimum { get; set; }

        public int Mode { get; set; }

        public int Parameter { get; set; }

        public int ParameterSize { get; set; }

        public int Region { get; set; }

        public int? ValueMask { get; set; }

        public bool? Visibility { get; set; }

        public int Voltage { get; set; }

        #endregion Properties

        #region Methods

        public void ApplyToParameter(Parameter p)
        {
            if (Visibility != null)
            {
                p.Visible = (bool)Visibility;
            }

            // The minimum is applied first. A parameter marked NoDefault takes the minimum as both
            // value and default. Otherwise only a value or default below the minimum is raised to
            // it.
            if (Minimum != null)
            {
                p.Minimum = PValue.FromFixedPoint((uint)Minimum, p.Precision, p.Signed);

                if (p.NoDefault)
                {
                    p.Value = p.Minimum;
                    p.Default = p.Minimum;
                }
                else
                {
                    if ((double)p.Value < (double)p.Minimum)
                    {
                        p.Value = p.Minimum;
                    }

                    if ((double)p.Default < (double)p.Minimum)
                    {
                        p.Default = p.Minimum;
                    }
                }
            }

            // Only Value is clamped to the new maximum; Default is left as it is.
            if (Maximum != null)
            {
                p.Maximum = PValue.FromFixedPoint((uint)Maximum, p.Precision, p.Signed);

                if ((double)p.Value > (double)p.Maximum)
                {
                    p.Value = p.Maximum;
                }
            }

            // The default is applied last, so it overwrites any clamping above and resets Value,
            // without being checked against the minimum or maximum.
            if (Default != null)
            {
                p.Default = PValue.FromFixedPoint((uint)Default, p.Precision, p.Signed);
                p.Value = p.Default;
            }

            if (ValueMask != null)
            {
                // The mask is only taken by parameters whose Size is 8; it is ignored for every
                // other size.
                if (p.Size == 8)
                {
                    p.Mask = (int)ValueMask;
                }
            }
        }

        #endregion Methods
    }
}
