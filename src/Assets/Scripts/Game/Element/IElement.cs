/*
 * The contract of a board element: its identity token, type, size and goal descriptor, its cell,
 * layer and holder, lifecycle calls from instantiation to removal, hits and clearing, visitors,
 * and activity and state checks.
 */
using System;

public interface IElement
{
    /// <summary>
    /// The element's identity; two tokens are equal only when their ids match.
    /// </summary>
    Token Token { get; }
    ElementType Type { get; }
    ElementSize Size { get; }
    GoalDescriptor GoalDescriptor { get; }
    TutorialType tutorialType { get; set; }

    CellRC RC { get; }
    ElementLayer Layer { get; }
    ElementLayer LayerDefault { get; }
    CellHolder Holder { get; }
    CellHolder LastHolder { get; }
    bool SetCellHolder(CellHolder newCellHolder);

    bool IsShuffling { get; }
    DateTime Inactivated { get; }

    void onInstantiated();
    ElementData toElementData();
    void CompleteChange();

    void hit(object sender);
    void clear(bool visible = true);
    void OnRemoveComplete();
    void Accept(ElementVisitorInterface elementVisitor);

    void SetElementActive();
    void SetActionComplete();
    bool IsActive();
    bool IsPassive();
    bool InState(EState? anyState = null);
    void SetActivity(bool value);
    bool HasActivity();
}
