/*
 * Finds groups of matching elements, either across the grid's top elements or inside a given list,
 * and returns each group with a shape. FindAll resets the result list and filter, then the grid or
 * the list calls back VisitElement per element; VisitElement runs Find on elements not yet grouped
 * and stores a copy of each success, because Find always returns the same reused elementMatches
 * field. Find floods out from one element into per-row and per-column bit masks, and
 * BuildMatchCombination reads those masks to choose a horizontal, vertical, L, T or square group.
 * OnComplete clears the filter and grouped set so the next call starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class ElementMatchesFinder : ElementVisitorInterface
{
    //
    // Constants
    //
    private const int DBL_MATCH = 2;
    private const int MATCH_3 = 3;
    private const int MATCH_FOUR = 4;

    private bool hasFilter;
    private ElementList filter;
    /// <summary>
    /// Elements already placed in a group during the current FindAll; VisitElement skips them so no
    /// element starts a second group.
    /// </summary>
    private ElementList matchedElements;
    private List<ElementMatches> elementMatchesList;
    private ElementMatches elementMatches;
    /// <summary>
    /// Flood frontier for Find; an element is queued at most once per Find thanks to the visited
    /// and queued checks.
    /// </summary>
    private Queue<IElement> matchingQueue;
    private ElementList visitedElements;
    /// <summary>
    /// rowElements[r] has bit c set when cell (r, c) joined the flood, and columnElements mirrors
    /// it; elements at (2,1), (2,2), (2,3) give rowElements[2] = 0b1110 = 14 and
    /// columnElements[1..3] = 0b100 each. Being int masks, each index maps to one of 32 bits.
    /// </summary>
    private int[] rowElements;
    private int[] columnElements;

    public ElementMatchesFinder()
    {
        filter = new ElementList();
        matchedElements = new ElementList(99);
        elementMatches = new ElementMatches();
        matchingQueue = new Queue<IElement>(5);
        visitedElements = new ElementList(20);
    }

    [Inject]
    public Grid grid { get; set; }

    /// <summary>
    /// With no list, no filter is set and the grid visits its top elements; with a list, the list
    /// becomes the filter so floods stay inside it. An empty list sets no filter and visits
    /// nothing, returning an empty result.
    /// </summary>
    public List<ElementMatches> FindAll(ElementList elementList = null)
    {
        OnBegin();

        if (elementList == null)
        {
            SetFilter();

            grid.TopElementsAccept(this);
        }
        else
        {
            SetFilter(elementList);

            foreach (IElement element in elementList)
            {
                if (element != null)
                {
                    element.Accept(this);
                }
            }
        }

        OnComplete();

        return elementMatchesList;
    }

    private void OnBegin()
    {
        elementMatchesList = new List<ElementMatches>(10);
    }

    private void OnComplete()
    {
        SetFilter();

        matchedElements.Clear();
    }

    void ElementVisitorInterface.VisitElement(IElement element)
    {
        IElementMatchable matchable = element as IElementMatchable;

        if (matchable != null && !matchedElements.Contains(element))
        {
            ElementMatches elementMatches = Find(element);

            if (elementMatches != null && elementMatches.Success)
            {
                // Copy is required because the next Find clears and refills the shared field.
                elementMatchesList.Add(elementMatches.Copy());

                matchedElements.AddRange(elementMatches);
            }
            else if (filter.Count > 0)
            {
                elementMatches = new ElementMatches { element };
                elementMatches.Shape = MatchShape.VERTICAL;
                elementMatchesList.Add(elementMatches);
                matchedElements.Add(element);
            }
        }
    }

    #region Find matches

    private void SetFilter(ElementList elementList = null)
    {
        filter.Clear();

        hasFilter = elementList != null && elementList.Count > 0;

        if (hasFilter)
        {
            filter.AddRange(elementList);
        }
    }

    /// <summary>
    /// Every candidate is tested against the original pattern, not against the element it was
    /// reached from, so the flood collects elements matching the seed.
    /// </summary>
    public ElementMatches Find(IElement pattern)
    {
        rowElements = new int[grid.RowCount];
        columnElements = new int[grid.ColumnCount];
        rowElements[pattern.RC.row] |= (1 << pattern.RC.column);
        columnElements[pattern.RC.column] |= (1 << pattern.RC.row);

        int elementMatchCount = 1;
        matchingQueue.Enqueue(pattern);
        visitedElements.Clear();

        while (matchingQueue.Count > 0)
        {
            IElement next = matchingQueue.Dequeue();
            visitedElements.Add(next);

            // A candidate joins only if it is matchable, inside the filter when there is one, not
            // yet visited or queued, and Matches(pattern) is non-null.
            grid.VisitNextElement(next.RC, (IElement element) =>
            {
                IElementMatchable matchableElement = element as IElementMatchable;

                if (matchableElement != null)
                {
                    if ((filter.Count == 0 || filter.Contains(element)))
                    {
                        if (!visitedElements.Contains(element) &&
                            !matchingQueue.Contains(element) &&
                            matchableElement.Matches(pattern) != null)
                        {
                            rowElements[element.RC.row] |= (1 << element.RC.column);
                            columnElements[element.RC.column] |= (1 << element.RC.row);

                            matchingQueue.Enqueue(element);
                            elementMatchCount++;
                        }
                    }
                }
                return false;
            });
        }

        elementMatches.Clear();

        // Fewer than three connected matches yields an empty result.
        if (elementMatchCount >= MATCH_3)
        {
            BuildMatchCombination();

            // The combination is picked from the masks starting at the lowest row or column, so it
            // can lie away from the seed; such a result is dropped.
            if (!elementMatches.Contains(pattern))
            {
                elementMatches.Clear();
            }
        }

        return elementMatches;
    }

    /// <summary>
    /// Returns the length of the lowest run of three or more set bits and its start; 0b01110 gives
    /// position 1, length 3, and no run gives 0 with position 0.
    /// </summary>
    private int FindMatch3(int value, out int foundPosition)
    {
        int position = 0;
        int length = 0;

        FindAllMatches(MATCH_3, value, (p, l) =>
        {
            position = p;
            length = l;
            return false; // Stop looking any further
        });

        foundPosition = position;
        return length;
    }

    /// <summary>
    /// Slides a window upward (pattern 7 for minLength 3, else 3, a two-bit window); each all-set
    /// window starts or extends a run, reported as (position, length) when the window fails. For
    /// 0b1111 with minLength 3, windows at 0 and 1 match and (0, 4) is reported at index 2. The
    /// callback returns false to stop the scan.
    /// </summary>
    private void FindAllMatches(int minLength, int value, Func<int, int, bool> match)
    {
        int position = 0;
        int length = 0;
        int pattern = minLength != MATCH_3 ? MATCH_3 : 7;

        bool findMatch = true;

        for (int bits = value, index = 0; findMatch && bits > 0; bits >>= 1, index++)
        {
            if ((bits & pattern) == pattern)
            {
                if (length == 0)
                {
                    position = index;
                    length = minLength;
                }
                else
                {
                    length++;
                }
            }
            else if (length > 0)
            {
                findMatch = match(position, length);
                position = length = 0;
            }
        }

        if (length > 0)
        {
            match(position, length);
        }
    }

    /// <summary>
    /// Takes the first horizontal run from the lowest row, then the first vertical run among the
    /// columns that run covers, or among all columns if none.
    /// </summary>
    private void BuildMatchCombination()
    {
        int hL = 0;
        CellRC hRC = new CellRC(0, 0);

        for (; hRC.row < rowElements.Length; hRC.row++)
        {
            hL = FindMatch3(rowElements[hRC.row], out hRC.column);

            if (hL > 0)
            {
                grid.GetTopRowElements(hRC, hL, elementMatches);
                elementMatches.Shape = MatchShape.HORIZONTAL;
                break;
            }
        }

        int vT_len;
        CellRC vRC = new CellRC(0, hRC.column);
        // When no row has a run, FindMatch3 has left hRC.column at 0, so the vertical scan covers
        // every column.
        int vL_max = hL > 0 ? hRC.column + hL : columnElements.Length;

        for (; vRC.column < vL_max; vRC.column++)
        {
            vT_len = FindMatch3(columnElements[vRC.column], out vRC.row);

            if (vT_len > 0)
            {
                grid.GetTopColumnElements(vRC, vT_len, elementMatches);
                // Anchor rule
                //  - Shape T Q3  1 1 1 
                //  - Shape T Q6    1 
                bool T_Q3 = vRC.column != hRC.column && hRC.column + hL - 1 != vRC.column && (hRC.row == vRC.row || vRC.row + vT_len - 1 == hRC.row);
                bool T_Q6 = (vRC.column == hRC.column || hRC.column + hL - 1 == vRC.column) && (hRC.row != vRC.row && vRC.row + vT_len - 1 != hRC.row);
                // Example: horizontal row 2, columns 1-3; a vertical run on column 2 starting at
                // row 2 makes T_Q3 true, so T; on column 1 rows 2-4 both flags are false, so L; on
                // column 1 rows 0-4 T_Q6 is true, so T.
                elementMatches.Shape = hL <= 0 ? MatchShape.VERTICAL : T_Q3 || T_Q6 ? MatchShape.T : MatchShape.L;
                break;
            }
        }

        // The square search runs only when the group so far has at most three elements, including
        // none.
        if (elementMatches.Count() <= MATCH_3)
        {
            bool isLookingForRows = true;

            for (int r1 = 0; isLookingForRows && (r1 + 1 < rowElements.Length); r1++)
            {
                FindAllMatches(DBL_MATCH, rowElements[r1], (r1_col, r1_len) => {
                    int r2 = r1 + 1;
                    
                    FindAllMatches(DBL_MATCH, rowElements[r2], (r2_col, r2_len) => {
                        // Two runs on adjacent rows form a square when they start together (c1 is
                        // that start) or end together (c1 is the second-to-last column); row runs
                        // 0-3 and 2-3 give c1 = 0 + 4 - 2 = 2.
                        int c1 = r1_col == r2_col ? r1_col : r1_col + r1_len == r2_col + r2_len ? r1_col + r1_len - DBL_MATCH : -1;

                        if (c1 >= 0)
                        {
                            isLookingForRows = false;
                            // The straight run found earlier is discarded so the square replaces
                            // it.
                            elementMatches.Clear();
                            grid.GetTopRowElements(new CellRC(r1, r1_col), r1_len, elementMatches);
                            grid.GetTopRowElements(new CellRC(r2, r2_col), r2_len, elementMatches);
                            elementMatches.Shape = MatchShape.SQUARE;

                            bool isLookingForColumns = true;

                            FindAllMatches(DBL_MATCH, columnElements[c1], (c1_row, c1_len) => {
                                int c2 = c1 + 1;

                                FindAllMatches(DBL_MATCH, columnElements[c2], (c2_row, c2_len) => {

                                    // Column runs are added only when both start at r1 or both end
                                    // at r2, extending the square up or down.
                                    if ((c1_row == r1 && c2_row == r1) || 
                                        (c1_row + c1_len - 1 == r2 && c2_row + c2_len - 1 == r2))
                                    {
                                        grid.GetTopColumnElements(new CellRC(c1_row, c1), c1_len, elementMatches);
                                        grid.GetTopColumnElements(new CellRC(c2_row, c2), c2_len, elementMatches);
                                        isLookingForColumns = false;
                                    }

                                    return isLookingForColumns;
                                });
                                return isLookingForColumns;
                            });
                        }

                        return isLookingForRows;
                    });

                    return isLookingForRows;
                });
            }
        }
    }

    #endregion
}
