/*
 * Contract for undoing and redoing changes, and the kinds of change recorded.
 */
namespace WeldaTix.ViewModel.HistoriqueActions
{
    enum ActionType { Delete, Move, Resize, Insert };

    interface IUndoRedo
    {
        void Undo(int level);
        void Redo(int level);
        void InsertObjectforUndoRedo(ChangeRepresentationObject dataobject);
    }
}
