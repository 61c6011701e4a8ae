/*
 * Base for game commands that injects the view, grid, player and context view, then finds the
 * MatchGameRoot on the context view so commands can run coroutines on it.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.context.api;


public abstract class MatchGameCommand
{		
	[Inject]
	public ViewInterface viewInterface{ get; set; }

	[Inject]
	public Grid grid{ get; set; }

	[Inject]
	public Player player{ get; set; }

	[Inject(ContextKeys.CONTEXT_VIEW)]
	public GameObject contextView{ get; set; }

	private MatchGameRoot root;

	[PostConstruct]
	public virtual void OnPostConstruct()
	{
		root = contextView.GetComponent< MatchGameRoot >();
	}

	protected Coroutine StartCoroutine( IEnumerator routine )
	{
		// With no root component, no coroutine starts and null is returned.
		return root != null ? root.StartCoroutine( routine ) : null;
	}

	protected void StopCoroutine( Coroutine coroutine )
	{
		if(root != null && coroutine != null )
		{
			root.StopCoroutine( coroutine );
		}
	} 

	public virtual void Execute()
	{
		
	}
}
