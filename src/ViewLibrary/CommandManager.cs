/*
 * Keeps undo and redo history as two stacks of command objects, reached through one lazily created
 * instance. A command is pushed with AddUndoCommand after its change has already been applied
 * elsewhere. Undo pops the newest command and calls its Undo, and Redo pops from the other stack
 * and calls Do. Only a command that reports success moves to the opposite stack. Recording a new
 * command empties the redo history. For example, with A, B and C recorded, two Undo calls leave
 * undo [A] and redo [C, B], and recording D then leaves undo [A, D] and redo empty.
 */
using System.Collections.Generic;


namespace torneTec.SignalEditor.ViewLibrary
{
    /// <summary>
    /// Managing undo and redo command
    /// </summary>
    public class CommandManager
    {
        #region private field(s)
        
        private Stack<ICommandObject> undoCommandStack;
        private Stack<ICommandObject> redoCommandStack;
        private static CommandManager instance = null;

        #endregion

        #region properties
        /// <summary>
        /// Get the single instance object
        /// </summary>
        public static CommandManager Instance
        {
            get
            {
                // The instance is created on the first read of Instance and reused after that.
                if (instance == null)
                {
                    instance = new CommandManager();
                }
                return instance;
            }
        }

        #endregion

        #region constructor(s)

        private CommandManager()
        {
            this.undoCommandStack = new Stack<ICommandObject>();
            this.redoCommandStack = new Stack<ICommandObject>();
        }

        #endregion

        #region internal methods
        /// <summary>
        /// Excute undo operation
        /// </summary>
        public void Undo()
        {
            if (undoCommandStack.Count > 0)
            {
                ICommandObject cmd = undoCommandStack.Pop();
                // A command whose Undo returns false is dropped from both stacks, so it cannot be
                // redone or undone again.
                if (cmd.Undo())
                    redoCommandStack.Push(cmd);

            }
        }
        /// <summary>
        /// Excute redo operation
        /// </summary>
        public void Redo()
        {
            if (redoCommandStack.Count > 0)
            {
                ICommandObject cmd = redoCommandStack.Pop();
                if (cmd.Do())
                   undoCommandStack.Push(cmd);
            }
        }

        /// <summary>
        /// The command is only recorded here, not executed. A new command ends the redo history.
        /// </summary>
        internal void AddUndoCommand(ICommandObject cmd)
        {
            undoCommandStack.Push(cmd);
            redoCommandStack.Clear();
        }
        internal void AddRedoCommand(ICommandObject cmd)
        {
            // Unlike AddUndoCommand, this leaves the undo stack untouched.
            redoCommandStack.Push(cmd);
        }
        
        /// <summary>
        /// Drops the whole history, so neither Undo nor Redo has anything to act on until a new
        /// command is added.
        /// </summary>
        internal void ClearStacks()
        {
            undoCommandStack.Clear();
            redoCommandStack.Clear();
        }

        #endregion
    }
}
