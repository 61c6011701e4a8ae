/*
 * Starts the DatabaseManager's LoadLevelScore coroutine for the given fbid, passing along the
 * optional callback, which may be null.
 */
using System;
using strange.extensions.command.impl;

public class LoadFriendDataFromServerCommand : LevelMapCommandAbstract
{
    [Inject]
    public DatabaseManager databaseManager { get; set; }

    public void Execute(string fbid, Action<FacebookFriend> callback = null)
    {
        StartCoroutine(databaseManager.LoadLevelScore(fbid, callback));
    }
}
