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

            ElementReplacement match = replacementStack.Pop();
            match.source = source;
            match.destination = destination;
            replacementList.Add(match);
        }
    }

    public override void Execute()
    {
        ElementActivity activityReplacement = elementActivityList.Create("Replacement");

        while (replacementList.Count() > 0)
        {
            var match = replacementList[0];

            if (match != null && match.source != null && match.source.IsActive() && match.destination != null)
            {
                CellHolder holder = match.source.Holder;

                grid.RemoveElement(match.source);

                grid.setElement(match.destination, holder);
                match.destination.SetElementActive();

                activityReplacement.Add(match.destination);
                viewInterface.elementReplacingStart(match.toElementReplaceData());
            }
            replacementList.RemoveAt(0);
            match.clear();
            replacementStack.Push(match);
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

    public ElementReplaceData(IElement source, IElement replacement)
    {
        this.source = source != null ? source.Token : new Token();
        this.destination = replacement != null ? replacement.toElementData() : new ElementData();
    }
}
