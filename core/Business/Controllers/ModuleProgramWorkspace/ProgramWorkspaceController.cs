/*
 * Tracks the selected rung of the current project's program, two display toggles, and rung-level
 * copy, cut and paste. The program is looked up through SoMachineBasicContext on every access, so
 * the controller follows project changes without keeping its own list. Copy stores a detached
 * RungEntity. Cut and paste edit the program collection and pass RecordChange two actions that
 * reverse each other.
 */
using System.Collections.ObjectModel;
using JaldeMex.Automation.SoMachineBasic.Business.Common;
using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.CopyService;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.ProjectEntities;
using Microsoft.Practices.Prism.ViewModel;

namespace JaldeMex.Automation.SoMachineBasic.Business.Controllers.ModuleProgramWorkspace
{
    public interface IProgramWorkspaceController
    {
        /// <summary>
        /// The controller of the selected rung, null when none is selected.
        /// </summary>
        RungController GetSelectedRungController();

        void SetFullScreenExecute();

        void ShowHideRungsInformations();
    }

    /// <summary>
    /// Wraps one rung; IsLadderSelected reads the rung's IsLadder flag on each access.
    /// </summary>
    public class RungController
    {
        public RungController(RungEntity rung)
        {
            Rung = rung;
        }

        public RungEntity Rung { get; private set; }

        public bool IsLadderSelected
        {
            get { return Rung.IsLadder; }
        }
    }

    /// <summary>
    /// The current project's rungs, the selected one, and their copy, cut and paste.
    /// </summary>
    public class ProgramWorkspaceController : NotificationObject, IProgramWorkspaceController, ICopyService
    {
        private RungEntity _selectedRung;
        private RungEntity _copiedRung;
        private bool _isFullScreen;
        /// <summary>
        /// Rung information starts shown, and full screen starts off.
        /// </summary>
        private bool _isRungsInformationsShown = true;

        private static ObservableCollection<RungEntity> Rungs
        {
            get
            {
                var project = SoMachineBasicContext.Instance.MainController.CurrentProject;
                // Null when no project is open.
                return project == null ? null : project.Program;
            }
        }

        public RungEntity SelectedRung
        {
            get { return _selectedRung; }
            set
            {
                _selectedRung = value;
                RaisePropertyChanged("SelectedRung");
            }
        }

        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            private set
            {
                _isFullScreen = value;
                RaisePropertyChanged("IsFullScreen");
            }
        }

        public bool IsRungsInformationsShown
        {
            get { return _isRungsInformationsShown; }
            private set
            {
                _isRungsInformationsShown = value;
                RaisePropertyChanged("IsRungsInformationsShown");
            }
        }

        public RungController GetSelectedRungController()
        {
            var rungs = Rungs;
            // A selected rung that is not in the current program, such as one left from another
            // project, counts as no selection. A new RungController is made on every call.
            return rungs != null && rungs.Contains(SelectedRung) ? new RungController(SelectedRung) : null;
        }

        public void SetFullScreenExecute()
        {
            IsFullScreen = !IsFullScreen;
        }

        public void ShowHideRungsInformations()
        {
            IsRungsInformationsShown = !IsRungsInformationsShown;
        }

        #region ICopyService
        public CopyType GetHighestCopyType
        {
            get { return CopyType.Rung; }
        }

        public CopyType GetHighestCutType
        {
            get { return CopyType.Rung; }
        }

        public CopyType GetHighestPasteType
        {
            get { return CopyType.Rung; }
        }

        public bool CanCopy()
        {
            return GetSelectedRungController() != null;
        }

        public bool CanCut()
        {
            return GetSelectedRungController() != null;
        }

        public bool CanPaste()
        {
            return _copiedRung != null && Rungs != null;
        }

        public void Copy()
        {
            // Copies at copy time, so later assignments to the rung's members do not reach the
            // stored copy. SelectedRung must be non-null, which CanCopy ensures.
            _copiedRung = CopyOf(SelectedRung);
        }

        public void Cut()
        {
            var rungs = Rungs;
            var rung = SelectedRung;
            // The index is read before removal so that the recorded reinsert puts the rung back
            // where it was: RemoveAt(2) followed later by Insert(2, rung) restores the same order.
            var index = rungs.IndexOf(rung);
            Copy();
            rungs.RemoveAt(index);
            // Cleared because the removed rung is no longer in the program.
            SelectedRung = null;
            SoMachineBasicContext.Instance.MainController.RecordChange(() => rungs.Insert(index, rung), () => rungs.Remove(rung));
        }

        /// <summary>
        /// Inserts a copy after the selected rung, or at the end when none is selected.
        /// </summary>
        public void Paste()
        {
            var rungs = Rungs;
            // Copied again on each paste, so pasting twice inserts two separate entities.
            var rung = CopyOf(_copiedRung);
            // With the selected rung at index 2 the copy goes to index 3. With no valid selection
            // it goes after the last rung, at Count.
            var index = GetSelectedRungController() != null ? rungs.IndexOf(SelectedRung) + 1 : rungs.Count;
            rungs.Insert(index, rung);
            SelectedRung = rung;
            SoMachineBasicContext.Instance.MainController.RecordChange(() => rungs.Remove(rung), () => rungs.Insert(index, rung));
        }

        private static RungEntity CopyOf(RungEntity rung)
        {
            // Only InstructionList and IsLadder are carried over; the other members of RungEntity
            // keep their defaults.
            return new RungEntity { InstructionList = rung.InstructionList, IsLadder = rung.IsLadder };
        }
        #endregion
    }
}
