/*
 * Builds the direction links from one cell to its neighbours in a grid held as a list of rows. The
 * cell's row is cells[Cell.BaseIndex] and its place in that row is Cell.CellIndex. LinkNeighbours
 * starts an empty link table. FindCellNeighbours then links the previous and next cells of the
 * same row as BOTTOM and TOP, or the reverse depending on the sort order. FindRowNeighbors next
 * links nearby cells of the adjacent rows as the four diagonal directions. The table is a
 * dictionary, so each direction holds at most one link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HexCellLink : CellLink
{
    private static readonly float inputEpsilon = 10.5f;

    /// <summary>
    /// Initializes the LinkNeighbours method, where each cell is bound to it's neighbouring cells it can reach within one operation step
    /// (e.g. navigate from row+1 to row-1).
    /// </summary>
    /// <param name="cells">Our internal managed cell list.</param>
    /// <param name="sorting">The sorting type our cell list is build up.</param>
    /// <param name="avgCellDistance">Our average cell distance used for searching incomplete navigation links like left -> right.</param>
    /// <param name="wrapAround">Indicates if the direct navigation option should care about rows, where navigation overruns into another row.</param>
    public override void LinkNeighbours(List<List<CellInfo>> cells, CellSort.SortType sorting, float avgCellDistance, bool wrapAround)
    {
        // A new table is created on every call, so linking again replaces all earlier links
        // instead of adding to them.
        linkedCells = new Dictionary<Direction, CellLink>();
        FindCellNeighbours(cells[Cell.BaseIndex], sorting);
        FindRowNeighbors(cells, sorting, avgCellDistance, wrapAround);
    }

    /// <summary>
    /// Finds and links the existing right and left neighbours of our current cell.
    /// </summary>
    /// <param name="cells">List of cell rows.</param>
    private void FindRowNeighbors(List<List<CellInfo>> cells, CellSort.SortType sorting, float maxDistance, bool wrapAround)
    {
        List<CellInfo> rightRows;
        // If there is no row at BaseIndex + 1, wrapAround takes the first row. Without wrapAround,
        // rightRows stays null and no right-hand links are made.
        if (!TryGetValue(Cell.BaseIndex + 1, cells, out rightRows) && wrapAround)
        {
            rightRows = cells[0];
        }

        List<CellInfo> leftRows;
        // The left side wraps the same way, to the last row.
        if (!TryGetValue(Cell.BaseIndex - 1, cells, out leftRows) && wrapAround)
        {
            leftRows = cells[cells.Count - 1];
        }

        if (rightRows != null && rightRows.Count > 0)
        {
            // This compares the world z of the first cell in the neighbour row with that of the
            // first cell in this cell's row. If the neighbour row starts lower, the index at which
            // candidates switch from top to bottom moves down by one.
            bool isDiagFlipped = rightRows[0].transform.position.z < cells[Cell.BaseIndex][0].transform.position.z;
            // Candidates are neighbour-row cells whose local position lies within maxDistance of
            // this component's local position, taken in row order.
            IEnumerable<CellInfo> rightCells = rightRows.Where(cell => Vector3.Distance(cell.transform.localPosition, transform.localPosition) <= maxDistance);
            foreach (CellInfo rowCell in rightCells)
            {
                if (isDiagFlipped)
                {
                    // In a flipped row, a lower index goes to TOP_RIGHT and an equal or higher
                    // index to BOTTOM_RIGHT. For CellIndex 3, candidates 2 and 3 link as top and
                    // bottom.
                    if (rowCell.CellIndex < Cell.CellIndex && !linkedCells.ContainsKey(Direction.TOP_RIGHT))
                    {
                        linkedCells.Add(Direction.TOP_RIGHT, rowCell.CellLinks);
                    }
                    else if (rowCell.CellIndex >= Cell.CellIndex && !linkedCells.ContainsKey(Direction.BOTTOM_RIGHT))
                    {
                        linkedCells.Add(Direction.BOTTOM_RIGHT, rowCell.CellLinks);
                    }
                    else
                    {
                        // A candidate whose slot is already taken, such as a further in-range cell
                        // on the same side, is only logged and not linked.
                        Debug.Log("Unlinkable right cell ... derpsy");
                    }
                }
                else
                {
                    // In an unflipped row, an equal or lower index goes to TOP_RIGHT and a higher
                    // index to BOTTOM_RIGHT. For CellIndex 3, candidates 3 and 4 link as top and
                    // bottom.
                    if (rowCell.CellIndex <= Cell.CellIndex && !linkedCells.ContainsKey(Direction.TOP_RIGHT))
                    {
                        linkedCells.Add(Direction.TOP_RIGHT, rowCell.CellLinks);
                    }
                    else if (rowCell.CellIndex > Cell.CellIndex && !linkedCells.ContainsKey(Direction.BOTTOM_RIGHT))
                    {
                        linkedCells.Add(Direction.BOTTOM_RIGHT, rowCell.CellLinks);
                    }
                    else
                    {
                        Debug.Log("Unlinkable right cell ... derpsy");
                    }
                }
            }
        }

        // This mirrors the right side, filling TOP_LEFT and BOTTOM_LEFT with the same index rules
        // and the same first-come order.
        if (leftRows != null && leftRows.Count > 0)
        {
            bool isDiagFlipped = leftRows[0].transform.position.z < cells[Cell.BaseIndex][0].transform.position.z;
            IEnumerable<CellInfo> leftCells = leftRows.Where(cell => Vector3.Distance(cell.transform.localPosition, transform.localPosition) <= maxDistance);
            foreach (CellInfo rowCell in leftCells)
            {
                if (isDiagFlipped)
                {
                    if (rowCell.CellIndex < Cell.CellIndex && !linkedCells.ContainsKey(Direction.TOP_LEFT))
                    {
                        linkedCells.Add(Direction.TOP_LEFT, rowCell.CellLinks);
                    }
                    else if (rowCell.CellIndex >= Cell.CellIndex && !linkedCells.ContainsKey(Direction.BOTTOM_LEFT))
                    {
                        linkedCells.Add(Direction.BOTTOM_LEFT, rowCell.CellLinks);
                    }
                    else
                    {
                        Debug.Log("Unlinkable left cell ... derpsy");
                    }
                }
                else
                {
                    if (rowCell.CellIndex <= Cell.CellIndex && !linkedCells.ContainsKey(Direction.TOP_LEFT))
                    {
                        linkedCells.Add(Direction.TOP_LEFT, rowCell.CellLinks);
                    }
                    else if (rowCell.CellIndex > Cell.CellIndex && !linkedCells.ContainsKey(Direction.BOTTOM_LEFT))
                    {
                        linkedCells.Add(Direction.BOTTOM_LEFT, rowCell.CellLinks);
                    }
                    else
                    {
                        Debug.Log("Unlinkable left cell ... derpsy");
                    }
                }
            }
        }
    }

    private bool TryGetValue(int index, List<List<CellInfo>> cells, out List<CellInfo> info)
    {
        // Any index outside 0 to Count - 1 gives false and a null row, so callers can treat a
        // missing row like an empty one.
        if (cells.Count > index && index >= 0)
        {
            info = cells[index];
            return true;
        }

        info = null;
        return false;
    }

    /// <summary>
    /// Finds and links the existing previous and next neighbours of our current cell.
    /// </summary>
    /// <param name="cells">List of cells associated to our current cell.</param>
    /// <param name="sorting">The sorting type our cell list is build up.</param>
    private void FindCellNeighbours(List<CellInfo> cells, CellSort.SortType sorting)
    {
        CellInfo previousCell = null, nextCell = null;
        // Neighbour indices inside this cell's row. Out-of-range values wrap: the first cell's
        // previous is the last cell, and the last cell's next is the first. A one-cell row
        // therefore links to itself in both directions. The row must hold at least one cell,
        // because the wrap reads cells[cells.Count - 1].
        int previousIndex = Cell.CellIndex - 1, nextIndex = Cell.CellIndex + 1;

        if (cells.Count > previousIndex && previousIndex >= 0)
        {
            previousCell = cells[previousIndex];
        }
        else
        {
            previousCell = cells[cells.Count - 1];
        }

        if (cells.Count > nextIndex && nextIndex >= 0)
        {
            nextCell = cells[nextIndex];
        }
        else
        {
            nextCell = cells[0];
        }

        // The sort order decides which end is up. In BOTTOM_TO_TOP lists the previous cell lies
        // below; in TOP_TO_BOTTOM it lies above. Any other order throws before either link is
        // added.
        switch (sorting)
        {
            case CellSort.SortType.BOTTOM_TO_TOP:
                linkedCells.Add(Direction.BOTTOM, previousCell.CellLinks);
                linkedCells.Add(Direction.TOP, nextCell.CellLinks);
                break;
            case CellSort.SortType.TOP_TO_BOTTOM:
                linkedCells.Add(Direction.TOP, previousCell.CellLinks);
                linkedCells.Add(Direction.BOTTOM, nextCell.CellLinks);
                break;
            default:
                throw new InvalidOperationException("Invalid sorting method defined. Cannot generate previous and next cell links!");
        }
    }
    private Direction AngleToDirection(double angle)
    {
        bool negative = angle < 0.0;

        if (negative)
        {
            angle *= -1.0;
        }

        if (Math.Abs(angle) < 7E-05)
        {
            return Direction.RIGHT;
        }
        else if (Math.Abs(angle - 180.0) < 7E-05)
        {
            return Direction.LEFT;
        }
        else if (Math.Abs(angle - 90.0) < 7E-05)
        {
            return negative ? Direction.BOTTOM : Direction.TOP;
        }
        else if (angle < 90.0 && angle > 0.0)
        {
            return negative ? Direction.BOTTOM_RIGHT : Direction.TOP_RIGHT;
        }
        else if (angle > 90.0 && angle < 180.0)
        {
            return negative ? Direction.BOTTOM_LEFT : Direction.TOP_LEFT;
        }

        return Direction.TOP;
    }

    public override void OverrideNeighbour(Direction direction, CellLink link)
    {
        throw new NotImplementedException("So far it's not needed, if you need it, do some implementation, kthx!");
    }
}
