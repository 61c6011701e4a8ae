/*
 * Dependency bindings for the room scene's context, built on top of the HDContext bindings. Every
 * command and popup command the room uses is bound as a singleton, so all injections in this
 * context share one instance of each. The server data loading commands are bound only when this is
 * the first context created.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.context.impl;

public sealed class RoomContext : HDContext
{
    public RoomContext(MonoBehaviour view)
        : base(view)
    {
    }

    protected override void mapBindings()
    {
        // Runs the HDContext bindings before adding the room's own.
        base.mapBindings();

        // Only the first context binds the server loading commands; a later room context leaves
        // them out.
        if (Context.firstContext == this)
        {
            injectionBinder.Bind<LoadFriendDataFromServerCommand>().ToSingleton();
            injectionBinder.Bind<LoadSelfDataFromServerCommand>().ToSingleton();
        }

        // A single popup view stack, shared by everything in this context that injects it.
        injectionBinder.Bind<Stack<PopupView>>().ToSingleton();
        injectionBinder.Bind<LoadingViewSubject>().ToSingleton();

        injectionBinder.Bind<NextActionCommand>().ToSingleton();

        injectionBinder.Bind<PopupCommand>().ToSingleton();
        injectionBinder.Bind<PopupCoinQuestCongratsCommand>().ToSingleton();
        injectionBinder.Bind<PopupGemPurchaseCongratsCommand>().ToSingleton();
        injectionBinder.Bind<PopupLifePurchaseCongratsCommand>().ToSingleton();
        injectionBinder.Bind<PopupBoosterPurchaseCongratsCommand>().ToSingleton();
        injectionBinder.Bind<PopupDismissCommand>().ToSingleton();

        injectionBinder.Bind<LevelRequestCommand>().ToSingleton();
        injectionBinder.Bind<LevelLoadCommand>().ToSingleton();

        injectionBinder.Bind<LifePurchaseCommand>().ToSingleton();
        injectionBinder.Bind<GemPurchaseCommand>().ToSingleton();
        injectionBinder.Bind<BoosterPurchaseCommand>().ToSingleton();
        injectionBinder.Bind<PreLevelBoosterEnableCommand>().ToSingleton();
    }
}
