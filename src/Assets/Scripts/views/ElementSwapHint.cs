/*
 * Plays a delayed, endlessly repeating hint on a group of element tokens. Run stores the group and
 * starts a coroutine on the grid view; the coroutine waits SWAP_HINT_DELAY, joins each element's
 * own hint tween into one sequence so they pulse together, and loops it with a pause between
 * rounds. Stop cancels the pending coroutine and rewinds and kills the sequence. Each Run calls
 * Stop first, so one instance never drives two hints at once.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DG.Tweening;

public sealed class ElementSwapHint
{
    #region Members
    GridView gridView;
    List<Token> elementGroup;
    Sequence hintTween;
    Coroutine coroutine;
    #endregion

    #region GameController Logics
    public ElementSwapHint(GridView gridView)
    {
        this.gridView = gridView;
        this.elementGroup = new List<Token>(5);
        this.coroutine = null;
    }
    public void Run(IEnumerable<Token> collection)
    {
        this.elementGroup.Clear();
        this.elementGroup.AddRange(collection);
        this.Run();
    }
    public void Run()
    {
        this.Stop();
        if (this.elementGroup.Count > 0 && gridView !=null)
            coroutine =gridView.StartCoroutine(this.CoroutineRunning());
    }
    public void Stop()
    {
        if (this.coroutine !=null && gridView != null)
        {
            gridView.StopCoroutine(this.coroutine);

            this.coroutine = null;
        }

        if(this.hintTween != null)
        {
            // Rewinding first returns the elements to their starting scale before the kill; the
            // OnKill handler then clears hintTween.
            this.hintTween.Rewind(true);
            this.hintTween.Kill(true);
        }
    }
    #endregion

    #region Helpers
    IEnumerator CoroutineRunning()
    {
        yield return new WaitForSeconds(ViewConstant.SWAP_HINT_DELAY);

        this.hintTween = DOTween.Sequence();
        foreach (var elementToken in elementGroup)
        {
            var elementView = this.gridView.GetElementView(elementToken);
            if (elementView!= null)
                elementView.CreateHintTween(this.hintTween);
        }
        this.hintTween
            .SetLoops(-1)
            .AppendInterval(ViewConstant.SWAP_HINT_INTERVAL)
            .OnKill(()=> 
            {
                this.hintTween = null;
            })
            .Play();
    }
    #endregion
}
