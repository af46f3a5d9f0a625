/*
 * Holds fixed English strings as constants: comparison labels, the names of the program's element
 * kinds, the cut, copy and paste tooltips and the no-help message.
 */
namespace JaldeMex.Automation.SoMachineBasic.Common.CommonResources
{
    /// <summary>
    /// The program's common strings, in English. A tooltip base holds a {0} for the element it acts on.
    /// </summary>
    public static class LocalizationResources
    {
        public const string EqualLabel = "Equal";
        public const string NotEqualLabel = "Not equal";
        public const string IlLine = "IL line";
        public const string LadderElement = "ladder element";
        public const string Rung = "rung";
        public const string Rungs = "rungs";
        public const string Pou = "POU";
        public const string Pous = "POUs";
        public const string TransitionRung = "transition rung";
        public const string GrafcetElement = "Grafcet element";
        /// <summary>
        /// With an element name put in for {0}, such as rungs, this reads Cut rungs.
        /// </summary>
        public const string BaseTooltipCut = "Cut {0}";
        public const string BaseTooltipCopy = "Copy {0}";
        public const string BaseTooltipPaste = "Paste {0}";
        public const string dlgNoHelpAvailable = "No help is available.";
        public const string lblNoHelpAvailable = "Help";
    }
}
