/*
 * Starts the DatabaseManager's LoadSelfData coroutine, passing null for both of its arguments.
 */
using strange.extensions.command.impl;

public class LoadSelfDataFromServerCommand : LevelMapCommandAbstract
{
    [Inject]
    public DatabaseManager databaseManager { get; set; }

    public void Execute()
    {
        StartCoroutine(databaseManager.LoadSelfData(null, null));
    }
}
