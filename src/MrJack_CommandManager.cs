/*
 * Runs commands and keeps only the latest one, so at most one undo step exists.
 */
using UnityEngine;

public class MrJack_CommandManager
{
    private ICommand lastCommand;       //最后执行的命令

    public MrJack_CommandManager() { }

    public void ExecuteCommand(ICommand c)
    {
        c.Execute();
        lastCommand = c;
    }
    //是否可撤回当前已执行的操作
    public bool IsUndoAvailable()
    {
        if (lastCommand == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    //撤回当前已执行的操作
    public void Undo()
    {
        if (lastCommand != null)
        {
            // Clearing the command after undoing it stops the same command from being undone
            // twice.
            lastCommand.Undo();
            lastCommand = null;
        }
    }
}
