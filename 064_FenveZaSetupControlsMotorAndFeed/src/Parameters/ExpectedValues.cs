/*
 * Pairs a parameter with the value it should hold and groups pairs under a ReferenceSource key, so
 * a caller can test, list and correct a set of values. Each set method applies its pair-level
 * check or write to every pair in array order. A pair with a null Parameter always counts as
 * expected and is never written.
 */
using FenveZa.Common.Collections;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Parameters;
using FenveZa.Setup.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /* Class to hold [one] Expected Value for a Pair (Lock Feedback to Motor)
    * 
    */
    public class ExpectedValuePair
    {
        /// <summary>
        /// May be null, in which case the pair always counts as matching.
        /// </summary>
        public IParameter        Parameter;
        public PValue            ExpectedValue;

        public ExpectedValuePair(IParameter parameter, PValue expectedValue)
        {
            Parameter = parameter;
            ExpectedValue = expectedValue;
        }

        public bool IsExpectedValue()
        {
            // Because a null parameter matches, it never appears among the discrepancies.
            return Parameter == null || Parameter.GetValue() == ExpectedValue;
        }

        public void MakeExpectedValue()
        {
            // Writes only when the value differs, so parameters that already match are not written
            // again.
            if(Parameter != null && Parameter.Value != ExpectedValue)
            {
                // This should trigger a RequestChangedEvent. As the DataModelParameter layers this
                // process between the Request Changed and Changed events.
                Parameter.SetValue(ExpectedValue);
            }
        }
    }

    /* Class to hold [one] Key with an Array of Expected Values/Parameters
    * 
    */
    public class ExpectedValueSet
    {
        public ReferenceSource Key;
        public ExpectedValuePair[] ExpectedValues;

        public ExpectedValueSet()
        {
            Key = ReferenceSource.None;
            ExpectedValues = null;
        }

        /// <summary>
        /// This constructor leaves ExpectedValues null. It must be assigned before any query or
        /// write method is called, because those methods iterate it.
        /// </summary>
        public ExpectedValueSet(ReferenceSource key)
        {
            Key = key;
        }

        public ExpectedValueSet(ReferenceSource key, ExpectedValuePair[] expectedValues)
        {
            Key = key;
            ExpectedValues = expectedValues;
        }

        public bool AllAsExpected()
        {
            // Every pair is checked rather than stopping at the first mismatch. An empty array
            // gives true.
            bool ret = true;
            foreach (ExpectedValuePair expectedValue in ExpectedValues)
            {
                if (!expectedValue.IsExpectedValue())
                    ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Uses the same test as GetMatchingParameters, negated, so together the two results split
        /// the pairs with each pair in exactly one list.
        /// </summary>
        public ExpectedValuePair[] GetDiscrepantParameters()
        {
            List<ExpectedValuePair> discrepant = new List<ExpectedValuePair>();
            foreach (ExpectedValuePair expectedValue in ExpectedValues)
            {
                if (!expectedValue.IsExpectedValue())
                    discrepant.Add(expectedValue);
            }

            return discrepant.ToArray();
        }

        public ExpectedValuePair[] GetMatchingParameters()
        {
            List<ExpectedValuePair> match = new List<ExpectedValuePair>();
            foreach (ExpectedValuePair expectedValue in ExpectedValues)
            {
                if (expectedValue.IsExpectedValue())
                    match.Add(expectedValue);
            }

            return match.ToArray();
        }

        public void MakeAllExpectedValue()
        {
            foreach (ExpectedValuePair expectedValue in ExpectedValues)
            {
                // Pairs that already match, or have no parameter, are skipped inside
                // MakeExpectedValue.
                expectedValue.MakeExpectedValue();
            }
        }
    }
}
