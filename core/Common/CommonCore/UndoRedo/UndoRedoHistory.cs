using System;
using System.Collections.Generic;

namespace JaldeMex.Automation.SoMachineBasic.Common.CommonCore.UndoRedo
{
    public enum SuspendReason
    {
        NoSuspension,
        CommunicationLaunched,
        DirtyHardWareConfiguration
    }

    /// <summary>
    /// The changes that were made, each with what reverts it and what applies it again.
    /// </summary>
    public class UndoRedoHistory
    {
        private readonly Stack<Tuple<Action, Action>> _undo = new Stack<Tuple<Action, Action>>();
        private readonly Stack<Tuple<Action, Action>> _redo = new Stack<Tuple<Action, Action>>();

        public bool CanUndo
        {
            get { return _undo.Count > 0; }
        }

        public bool CanRedo
        {
            get { return _redo.Count > 0; }
        }

        /// <summary>
        /// Records a change that is already made; a new change clears the redo side.
        /// </summary>
        public void Record(Action undo, Action redo)
        {
            _undo.Push(Tuple.Create(undo, redo));
            _redo.Clear();
        }

        public void Undo()
        {
            var change = _undo.Pop();
            change.Item1();
            _redo.Push(change);
        }

        public void Redo()
        {
            var change = _redo.Pop();
            change.Item2();
            _undo.Push(change);
        }

        public void Clear()
        {
            _undo.Clear();
            _redo.Clear();
        }
    }
}
