/*
 * Shows a plate holding fruit that leave one per hit toward a goal. init lays the fruit out in two
 * rows of three, then shuffles the list, so the order in which fruit leave varies.
 * startFlyingToGoal shakes the backdrop and sends the first fruit in the list to the goal. It
 * deletes the element once the list is empty and always reports the grid action complete.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public sealed class ElementFruitPlateView : ElementViewAbstract
{
    [SerializeField]
    GameObject fruitPrefab;

    [SerializeField]
    GameObject content;

    [SerializeField]
    GameObject backdrop;

    /// <summary>
    /// The top row sits at y 50 and the bottom row at y -40; each row has slots at x 0, -65 and 65.
    /// </summary>
    const float xFlowerPos = 65f;
    const float yFlowerTOPPos = 50f;
    const float yFlowerBOTPos = -40f;

    float backdropStartingLocalPositionX;

    List<GameObject> fruitList = new List<GameObject>(6);
    List<Vector3> fruitPositionList = new List<Vector3>(6)
    {
        new Vector3(0f, yFlowerTOPPos), new Vector3(-xFlowerPos, yFlowerTOPPos), new Vector3(xFlowerPos, yFlowerTOPPos),
        new Vector3(0f, yFlowerBOTPos), new Vector3(-xFlowerPos, yFlowerBOTPos), new Vector3(xFlowerPos, yFlowerBOTPos),
    };

    public ElementFruitPlateView() : base()
    {
    }

    public override void init(ElementData elementData)
    {
        base.init(elementData);

        if (content != null)
        {
            // fruitPositionList holds six slots, so a MAX_FRUITS above six would index past its
            // end.
            for (int i = 0; i < ElementFruitPlate.MAX_FRUITS; i++)
            {
                GameObject fruit = Instantiate(fruitPrefab, content.transform);
                if (fruit != null)
                {
                    fruit.transform.localPosition = fruitPositionList[i];
                    fruitList.Add(fruit);
                }
            }

            GridView.ShuffleList(fruitList);
        }

        // The resting x is stored so each shake tweens to fixed offsets from it, and repeated
        // shakes end back at the same spot.
        backdropStartingLocalPositionX = backdrop.transform.localPosition.x;
    }

    public override void startFlyingToGoal(GoalAbstractView goalView, GoalData goalData)
    {
        const float BACKDROP_SHAKE_RANGE = 2f;
        const float BACKDROP_SHAKE_VELOCITY = .06f;

        // The shake is four 0.06 s steps to x-2, x+2, x-2 and then x, about a quarter second in
        // all.
        DOTween.Sequence().Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX - BACKDROP_SHAKE_RANGE, BACKDROP_SHAKE_VELOCITY))
            .Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX + BACKDROP_SHAKE_RANGE, BACKDROP_SHAKE_VELOCITY))
            .Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX - BACKDROP_SHAKE_RANGE, BACKDROP_SHAKE_VELOCITY))
            .Append(backdrop.transform.DOLocalMoveX(backdropStartingLocalPositionX, BACKDROP_SHAKE_VELOCITY));

        GameObject fruit = null;
        if (fruitList.Count > 0)
        {
            fruit = fruitList[0];
        }

        if (fruit != null && goalView != null)
        {
            fruitList.RemoveAt(0);
            StartCoroutine(FlyToObjectAfterBeingCollected(fruit, goalView, goalData, BezierType.CUBIC, 0f, delegate ()
            {
                Destroy(fruit);
            }));

            if (fruitList.Count == 0)
            {
                gridView.DeleteElement(this);
            }
        }

        gridView.SetElementActionComplete(Token);
    }
}
