namespace JaldeMex.Automation.SoMachineBasic.Common.CommonCore.CopyService
{
    /// <summary>
    /// What can be copied, cut or pasted; a larger value is a higher type.
    /// </summary>
    public enum CopyType
    {
        None,
        Il,
        Ladder,
        Rung,
        Rungs,
        Pou,
        Pous,
        TransitionGrafcet,
        Grafcet
    }

    /// <summary>
    /// An editor's copy, cut and paste, registered in the CopyManager.
    /// </summary>
    public interface ICopyService
    {
        CopyType GetHighestCopyType { get; }

        CopyType GetHighestCutType { get; }

        CopyType GetHighestPasteType { get; }

        bool CanCopy();

        bool CanCut();

        bool CanPaste();

        void Copy();

        void Cut();

        void Paste();
    }
}
