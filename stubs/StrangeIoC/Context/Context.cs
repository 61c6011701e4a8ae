// Stand-in for StrangeIoC's Context and MVCSContext: a small working context written from the game's calls.
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class Context : IContext, ICrossContextCapable
    {
        // The first context made (or the next one made once the first one's view is gone).
        public static IContext firstContext { get; set; }

        // Contexts whose view is alive, oldest first: a View outside any ContextView joins the newest.
        private static readonly List<Context> liveContexts = new List<Context>();
        // Views that awoke before the context that injects them was made.
        private static readonly List<View> waitingViews = new List<View>();

        private readonly InjectionBinder binder = new InjectionBinder();
        private readonly List<View> pendingViews = new List<View>();
        private readonly MonoBehaviour view;
        private bool started;
        private bool removed;

        protected Context(MonoBehaviour view, ContextStartupFlags flags)
        {
            if (firstContext == null || (firstContext is Context first && first.isGone))
            {
                firstContext = this;
            }

            this.view = view;
            contextView = view.gameObject;
            if (view is ContextView ownView)
            {
                ownView.context = this;
            }
            // Its own cross context, until AssignCrossContext makes it share another context's; a context made while
            // the first one lives shares the first one's.
            binder.crossContextBinder = new InjectionBinder();
            if (firstContext != this && firstContext is Context firstAlive)
            {
                firstAlive.AssignCrossContext(this);
            }
            liveContexts.Add(this);

            addCoreComponents();
            mapBindings();
            postBindings();
            start();
            Launch();
        }

        public IInjectionBinder injectionBinder
        {
            get { return binder; }
        }

        // The GameObject of the context's view.
        public object contextView { get; private set; }

        public virtual void Launch()
        {
        }

        protected virtual void addCoreComponents()
        {
        }

        protected virtual void mapBindings()
        {
        }

        protected virtual void postBindings()
        {
        }

        public void AssignCrossContext(ICrossContextCapable childContext)
        {
            Context child = childContext as Context;
            if (child == null)
            {
                throw new ArgumentException("AssignCrossContext: the child is not a Context.");
            }
            child.binder.crossContextBinder = binder.crossContextBinder;
        }

        public void AddView(object view)
        {
            View v = (View)view;
            if (started)
            {
                binder.InjectView(v);
            }
            else if (!pendingViews.Exists(p => ReferenceEquals(p, v)))
            {
                pendingViews.Add(v);
            }
        }

        public void RemoveView(object view)
        {
            pendingViews.RemoveAll(p => ReferenceEquals(p, view));
        }

        public virtual void OnRemove()
        {
            if (removed)
            {
                return;
            }
            removed = true;
            liveContexts.Remove(this);
            pendingViews.Clear();
            binder.DeconstructSingletons();
        }

        private bool isGone
        {
            get { return removed || (contextView is GameObject gameObject && gameObject == null); }
        }

        // The context is made: it injects its view, then the views that waited for it.
        private void start()
        {
            started = true;
            binder.Inject(view);

            List<View> views = new List<View>(pendingViews);
            pendingViews.Clear();
            foreach (View waiting in waitingViews.ToArray())
            {
                if (waiting == null)
                {
                    waitingViews.RemoveAll(w => ReferenceEquals(w, waiting));
                }
                else
                {
                    ContextView nearest = findContextView(waiting);
                    if (nearest == null || nearest == view)
                    {
                        waitingViews.RemoveAll(w => ReferenceEquals(w, waiting));
                        views.Add(waiting);
                    }
                }
            }
            foreach (View v in views)
            {
                if (v != null)
                {
                    binder.InjectView(v);
                }
            }
        }

        // A View that awakes is injected by the context of the nearest ContextView up its parents, else by the
        // newest live context (the current scene's); if that context is not made yet, as soon as it starts.
        internal static void registerView(View view)
        {
            ContextView contextView = findContextView(view);
            IContext context = contextView != null ? contextView.context : newestLiveContext();
            if (context != null)
            {
                context.AddView(view);
            }
            else if (!waitingViews.Exists(w => ReferenceEquals(w, view)))
            {
                waitingViews.Add(view);
            }
        }

        internal static void unregisterView(View view)
        {
            waitingViews.RemoveAll(w => ReferenceEquals(w, view));
            foreach (Context context in liveContexts)
            {
                context.RemoveView(view);
            }
        }

        private static Context newestLiveContext()
        {
            for (int i = liveContexts.Count - 1; i >= 0; i--)
            {
                if (!liveContexts[i].isGone)
                {
                    return liveContexts[i];
                }
            }
            return null;
        }

        private static ContextView findContextView(View view)
        {
            for (Transform t = view.transform; t != null; t = t.parent)
            {
                ContextView contextView = t.GetComponent<ContextView>();
                if (contextView != null)
                {
                    return contextView;
                }
            }
            return null;
        }
    }

    public class MVCSContext : Context
    {
        public MVCSContext(MonoBehaviour view)
            : base(view, ContextStartupFlags.AUTOMATIC)
        {
        }

        public MVCSContext(MonoBehaviour view, ContextStartupFlags flags)
            : base(view, flags)
        {
        }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder);
            injectionBinder.Bind<GameObject>().ToValue(contextView).ToName(ContextKeys.CONTEXT_VIEW);
        }
    }
}
