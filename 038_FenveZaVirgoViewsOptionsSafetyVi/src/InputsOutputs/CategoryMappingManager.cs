using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs
{
    /// <summary>
    /// Category Mapping class to represent a pair of input and output categories
    /// </summary>
    internal class CategoryMapping
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryMapping"/> class.
        /// </summary>
        /// <param name="input">Input category</param>
        /// <param name="output">output category</param>
        public CategoryMapping(InputSelectorCategory input, OutputSelectorCategory output)
        {
            Input = input;
            Output = output;
        }

        /// <summary>
        /// Gets Input category
        /// </summary>
        public InputSelectorCategory Input { get; private set; }

        /// <summary>
        /// Gets Output category
        /// </summary>
        public OutputSelectorCategory Output { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0} - {1}", Input, Output);
        }
    }

    /// <summary>
    /// Category Mapping Manager class to manage ISO category mappings
    /// </summary>
    internal class CategoryMappingManager : IDisposable
    {
        /// <summary>
        /// The category mapping list.
        /// </summary>
        private readonly List<CategoryMapping> _mappings;

        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryMappingManager"/> class.
        /// </summary>
        public CategoryMappingManager()
        {
            // The mapping table is built once at construction from enum attributes and stays fixed
            // after that.
            Logger.Debug("Creating Category Mapping Manager");

            _mappings = new List<CategoryMapping>();

            this.AddMappings();

            Logger.Debug("Added {0} category mappings.", _mappings.Count);
        }

        /// <summary>
        /// Dispose the category mapping list.
        /// </summary>
        public void Dispose()
        {
            // After Dispose the table is empty, and both Find methods return empty arrays.
            _mappings.Clear();
        }

        /// <summary>
        /// Finds the input categories.
        /// </summary>
        /// <param name="output">The output.</param>
        /// <returns>Matching input categories.</returns>
        internal InputSelectorCategory[] FindInputCategories(OutputSelectorCategory output)
        {
            // Distinct drops any duplicate pairs; an output with no mapping yields an empty array,
            // never null.
            return _mappings.Where(m => m.Output == output).Select(m => m.Input).Distinct().ToArray();
        }

        /// <summary>
        /// Finds the output categories.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Matching output categories.</returns>
        internal OutputSelectorCategory[] FindOutputCategories(InputSelectorCategory input)
        {
            return _mappings.Where(m => m.Input == input).Select(m => m.Output).Distinct().ToArray();
        }

        /// <summary>
        /// Adds the mapping.
        /// </summary>
        private void AddMappings()
        {
            // Each input category lists its allowed output categories in an OutputMappingAttribute
            // on its enum field. Categories without the attribute map to nothing.
            foreach (InputSelectorCategory inputCategory in Enum.GetValues(typeof(InputSelectorCategory)).Cast<InputSelectorCategory>())
            {
                var field = typeof(InputSelectorCategory).GetField(inputCategory.ToString());
                // Only the first attribute is read; any further OutputMappingAttribute on the same
                // field is ignored.
                var mapping = field.GetCustomAttributes(typeof(OutputMappingAttribute), false).FirstOrDefault() as OutputMappingAttribute;
                if (mapping != null)
                {
                    foreach (var outputCategory in mapping.OutputCategories)
                    {
                        _mappings.Add(new CategoryMapping(inputCategory, outputCategory));
                    }
                }
            }
        }

        #region Fields

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion
    }
}
