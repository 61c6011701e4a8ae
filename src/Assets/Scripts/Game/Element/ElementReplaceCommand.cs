/*
 * Swaps queued elements on the grid for replacement elements and reports each swap to the view.
 * setReplacement marks the source active and records the pair in a holder from a stack of reusable
 * holders, which starts with 40 and grows by one whenever it runs out. Execute walks the queue in
 * insertion order, applies each pair whose source is still active and whose destination is set,
 * and returns every holder, cleared, to the stack whether applied or not.
 */
using System;
using strange.extensions.command.impl;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class ElementReplaceCommand : MatchGameCommand
{
    private const int REPLACEMENT_CAPACITY = 40;

    private class ElementReplacement
    {
        public IElement source;
        public IElement destination;

        public ElementReplacement()
        {
            clear();
        }

        public void clear()
        {
            source = null;
            destination = null;
        }

        public ElementReplaceData toElementReplaceData()
        {
            return new ElementReplaceData(source != null ? source.Token : new Token(), destination != null ? destination.toElementData() : new ElementData());
        }
    }

    /// <summary>
    /// Field initializers run before this body, so replacementStack already exists when it is
    /// filled.
    /// </summary>
    public ElementReplaceCommand() : base()
    {
        addReplacement(REPLACEMENT_CAPACITY);
    }

    [Inject]
    public ElementActivityList elementActivityList { get; set; }

    private List<ElementReplacement> replacementList = new List<ElementReplacement>(REPLACEMENT_CAPACITY);
    private Stack<ElementReplacement> replacementStack = new Stack<ElementReplacement>(REPLACEMENT_CAPACITY);

    private void addReplacement(int count)
    {
        for (int i = 0; i < count; i++)
        {
            replacementStack.Push(new ElementReplacement());
        }
    }

    public void setReplacement(IElement source, IElement destination)
    {
        if (source != null)
        {
            source.SetElementActive();

            if (replacementStack.Count() == 0)
            {
                addReplacement(1);
            }

            ElementReplacement replacement = replacementStack.Pop();
            replacement.source = source;
            replacement.destination = destination;
            replacementList.Add(replacement);
        }
    }

    public override void Execute()
    {
        ElementActivity activityReplacement = elementActivityList.Create("Replacement");

        while (replacementList.Count() > 0)
        {
            var replacement = replacementList[0];

            if (replacement != null && replacement.source != null && replacement.source.IsActive() && replacement.destination != null)
            {
                // The holder is read before RemoveElement so the destination goes into the cell
                // the source occupied.
                CellHolder holder = replacement.source.Holder;

                grid.RemoveElement(replacement.source);

                grid.setElement(replacement.destination, holder);
                replacement.destination.SetElementActive();

                activityReplacement.Add(replacement.destination);
                viewInterface.elementReplacingStart(replacement.toElementReplaceData());
            }
            // Skipped pairs are removed and recycled too, so each queued pair is handled by one
            // Execute call.
            replacementList.RemoveAt(0);
            replacement.clear();
            replacementStack.Push(replacement);
        }
    }

}

public struct ElementReplaceData
{
    public Token source;
    public ElementData destination;

    public ElementReplaceData(Token source, ElementData replacement)
    {
        this.source = source;
        this.destination = replacement;
    }

    /// <summary>
    /// A null source or replacement falls back to a default Token or ElementData.
    /// </summary>
    public ElementReplaceData(IElement source, IElement replacement)
    {
        this.source = source != null ? source.Token : new Token();
        this.destination = replacement != null ? replacement.toElementData() : new ElementData();
    }
}
