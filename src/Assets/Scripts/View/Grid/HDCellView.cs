/*
 * Sets up the tile graphics of one grid cell from its CellData. The background, four straight
 * borders and eight corner pieces are switched on or off from the cell's own hole flag and the
 * flags of its eight neighbours. Once the pieces are set, the background and corners are moved
 * under shared parent transforms that the caller passes in.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

public sealed class HDCellView : View
{
    #region SERIALIZABLE FIELDS

    [SerializeField]
    private GameObject back;

    [SerializeField]
    private GameObject topBorder;

    [SerializeField]
    private GameObject bottomBorder;

    [SerializeField]
    private GameObject leftBorder;

    [SerializeField]
    private GameObject rightBorder;

    [SerializeField]
    private GameObject topLeftOuterCorner;

    [SerializeField]
    private GameObject topRightOuterCorner;

    [SerializeField]
    private GameObject bottomLeftOuterCorner;

    [SerializeField]
    private GameObject bottomRightOuterCorner;

    [SerializeField]
    private GameObject topLeftInnerCorner;

    [SerializeField]
    private GameObject topRightInnerCorner;

    [SerializeField]
    private GameObject bottomLeftInnerCorner;

    [SerializeField]
    private GameObject bottomRightInnerCorner;

    #endregion // SERIALIZABLE FIELDS


    /// <summary>
    /// backDump and cornerDump may be null, and then those pieces stay under this cell.
    /// </summary>
    public void init(CellData cellData, Transform backDump, Transform cornerDump)
    {
        if (gameObject != null)
        {
            // Scale is reset before the reparenting below. SetParent keeps world transforms, so
            // the moved pieces carry unit scale.
            gameObject.transform.localScale = Vector3.one;
        }

        bool isHole = cellData.isHole;

        back.SetActive(!isHole);

        // A border shows on any side of a solid cell that faces a hole.
        topBorder.SetActive(cellData.hasTopHole && !cellData.isHole);
        bottomBorder.SetActive(cellData.hasBottomHole && !cellData.isHole);
        leftBorder.SetActive(cellData.hasLeftHole && !cellData.isHole);
        rightBorder.SetActive(cellData.hasRightHole && !cellData.isHole);

        // An outer corner needs both adjacent sides and the diagonal to be holes. For example, a
        // solid cell with holes above, to the left and to the top-left shows its top-left outer
        // corner next to its top and left borders.
        ShowCorner(topLeftOuterCorner, !isHole && cellData.hasTopHole && cellData.hasLeftHole && cellData.hasTopLeftHole);
        ShowCorner(topRightOuterCorner, !isHole && cellData.hasTopHole && cellData.hasRightHole && cellData.hasTopRightHole);
        ShowCorner(bottomLeftOuterCorner, !isHole && cellData.hasBottomHole && cellData.hasLeftHole && cellData.hasBottomLeftHole);
        ShowCorner(bottomRightOuterCorner, !isHole && cellData.hasBottomHole && cellData.hasRightHole && cellData.hasBottomRightHole);

        // An inner corner fills a notch where both adjacent sides are solid but the diagonal is a
        // hole. Unlike the outer corners, this test does not check the cell's own hole flag.
        ShowCorner(topLeftInnerCorner, !cellData.hasTopHole && !cellData.hasLeftHole && cellData.hasTopLeftHole);
        ShowCorner(topRightInnerCorner, !cellData.hasTopHole && !cellData.hasRightHole && cellData.hasTopRightHole);
        ShowCorner(bottomLeftInnerCorner, !cellData.hasBottomHole && !cellData.hasLeftHole && cellData.hasBottomLeftHole);
        ShowCorner(bottomRightInnerCorner, !cellData.hasBottomHole && !cellData.hasRightHole && cellData.hasBottomRightHole);

        if (backDump != null && back != null)
            back.transform.SetParent(backDump);
        if (cornerDump != null)
        {
            // All eight corners are moved whether active or not, so the dump collects every corner
            // piece of each cell that receives it.
            topLeftOuterCorner.transform.SetParent(cornerDump);
            topRightOuterCorner.transform.SetParent(cornerDump);
            bottomLeftOuterCorner.transform.SetParent(cornerDump);
            bottomRightOuterCorner.transform.SetParent(cornerDump);
            topLeftInnerCorner.transform.SetParent(cornerDump);
            topRightInnerCorner.transform.SetParent(cornerDump);
            bottomLeftInnerCorner.transform.SetParent(cornerDump);
            bottomRightInnerCorner.transform.SetParent(cornerDump);
        }
    }

    private void ShowCorner(GameObject corner, bool value)
    {
        corner.SetActive(value);
    }

}
