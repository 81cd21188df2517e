/*
 * Builds print sections for a parameter or macro file. It starts with a project chapter and a file
 * properties chapter, adds a notes chapter only when notes exist, then lists the file's parameters
 * and one parameter chapter per slot. Chapter numbers shift by one depending on whether the notes
 * chapter is present.
 */
namespace FenveZa.Services.Printing.PrintSectionFactories
{
    using System.Collections.Generic;

    using FenveZa.Services.Print;
    using FenveZa.Services.Printing.Chapters;
    using FenveZa.Services.Printing.PrintSections;
    using FenveZa.Services.Printing.Strings;
    using FenveZa.Slots;

    internal class ParameterOrMacroFileSectionFactory : PrintSectionFactory
    {
        public List<PrintSection> CreatePrintSections(FilePrintHeaderSettings filePrintHeader)
        {
            var chapters = new List<PrintChapter>();

            chapters.Add(new ProjectPropertiesChapter(filePrintHeader));

            // A null Model selects the macro file properties chapter; any other value selects the
            // parameter file one.
            if (filePrintHeader.ParameterFile.Model == null)
            {
                chapters.Add(new MacroFilePropertiesChapter(filePrintHeader));
            }
            else
            {
                chapters.Add(new ParameterFilePropertiesChapter(filePrintHeader));
            }

            string userNotes = filePrintHeader.ParameterFile.GetPropertyValue("UserNotes");
            // Null or empty UserNotes adds no chapter, so the parameters chapter then takes the
            // number the notes would have had.
            if (string.IsNullOrEmpty(userNotes) == false)
            {
                chapters.Add(new ParameterFileNotesChapter(userNotes));
            }

            chapters.Add(new ParametersChapter(SR.Parameter_Values, filePrintHeader.ParameterFile.Parameters));

            foreach (IFileSlotData slot in filePrintHeader.ParameterFile.Slots)
            {
                // The slot number and the classifier's device name are passed as the first two
                // format arguments of the localized title.
                string chapterName = string.Format(SR.Slot_Title, slot.SlotNumber, slot.Classifier.DeviceName);
                chapters.Add(new ParametersChapter(chapterName, slot.Parameters));
            }

            return ConvertChaptersToSections(chapters);
        }
    }
}
