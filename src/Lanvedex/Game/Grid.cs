/*
 * Holds a match-three board of ColCount by RowCount cells. Init builds the Cell objects and their
 * centred positions, SetData seeds chip type generation and buff placement, and GetNewChipDatas
 * fills a starting board. Live Chip references sit in chips, while the match queries read the
 * chipDatas snapshot; MappingChipDatas refreshes that snapshot from chips when a query is called
 * with isMapping true. A match is a run of three or more available chips of one type in a row or
 * column, and possible moves are found by fixed offset patterns around each cell. Several query
 * results are reused buffers that the next call overwrites.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Lanvedex.Game
{
    public class Grid : MonoBehaviour
    {
        public int ColCount { get; private set; }
        public int RowCount { get; private set; }
        public float CellWidth { get; private set; }
        public float CellHeight { get; private set; }

        /// <summary>
        /// Snapshot of each cell's chip state; every match and move search below reads this array
        /// rather than chips.
        /// </summary>
        private ChipData[,] chipDatas;
        private Chip[,] chips;
        private Cell[,] cells;
        private Vector3[,] cellPositions;
        private Vector3[] respawnPositions;
        /// <summary>
        /// Seeded generator for chip types, so the same seed and the same call order yield the same
        /// chip sequence.
        /// </summary>
        private System.Random predictableRandom;
        /// <summary>
        /// Running number of chip types handed out by GetNewChipType; buffer entries and buff
        /// indexes are picked by this number.
        /// </summary>
        private int chipTotalCount;
        private E_ChipType[] bufferChipTypes = new E_ChipType[0];  //Use to set chip at certain position
        /// <summary>
        /// Maps a running chip number to a buff chip type that replaces the random type for that
        /// chip; each key is used once and then removed.
        /// </summary>
        private Dictionary<int, E_ChipType> buffIndexes = new Dictionary<int, E_ChipType>();
        /// <summary>
        /// Reused by GetChipMatches, so a returned list is cleared by the next call.
        /// </summary>
        private List<List<Pos2>> chipMatches = new List<List<Pos2>>();

        //PosPattern
        private Pos2 mustHavePos1 = new Pos2(1, 0);
        /// <summary>
        /// Together with a same-type partner one column to the right (mustHavePos1), each offset
        /// here is a chip one move from completing a horizontal three: (-2,0) slides to (-1,0),
        /// (-1,±1) moves vertically onto (-1,0), (2,±1) moves onto (2,0), and (3,0) slides to
        /// (2,0).
        /// </summary>
        private Pos2[] patternPos1 = new Pos2[6]
        {
            new Pos2(-2,0), new Pos2(-1,-1), new Pos2(-1,1), new Pos2(2,-1), new Pos2(2,1), new Pos2(3,0)
        };

        /// <summary>
        /// Two same-type chips with a one-cell gap at (1,0) between them; a chip above or below the
        /// gap can move into it.
        /// </summary>
        private Pos2 mustHavePos2 = new Pos2(2, 0);
        private Pos2[] patternPos2 = new Pos2[2]
        {
            new Pos2(1,-1), new Pos2(1,1)
        };

        /// <summary>
        /// Vertical mirror of the first pattern: the partner is at (0,1), and each offset is one
        /// move from extending the pair below or above.
        /// </summary>
        private Pos2 mustHavePos3 = new Pos2(0, 1);
        private Pos2[] patternPos3 = new Pos2[6]
        {
            new Pos2(0,-2), new Pos2(-1,-1), new Pos2(1,-1), new Pos2(-1,2), new Pos2(1,2), new Pos2(0,3)
        };

        /// <summary>
        /// Vertical mirror of the gap pattern: the partner is at (0,2), with the movable chips
        /// beside the gap at (±1,1).
        /// </summary>
        private Pos2 mustHavePos4 = new Pos2(0, 2);
        private Pos2[] patternPos4 = new Pos2[2]
        {
            new Pos2(-1,1), new Pos2(1,1)
        };

        /// <summary>
        /// Shared result buffers for the single-result MatchPattern; the array GetPossibleChipMatch
        /// returns is one of these and changes on the next search.
        /// </summary>
        private Pos2[] possibleChipMatchItem1 = new Pos2[1];
        private Pos2[] possibleChipMatchItem3 = new Pos2[3];
        private Pos2[] possibleChipMatch;

        
        /// <summary>
        /// Reused by GetPossibleChipMatches and cleared on each call.
        /// </summary>
        List<Pos2[]> possibleChipMatches = new List<Pos2[]>(30);


        /// <summary>
        /// Must run before any other member, since it allocates every array from the counts. Cell
        /// centres are offset so the board is centred on this object's origin: with colCount 3 and
        /// cellWidth 1, x is 1-0.5-1.5 = -1, then 0, then 1.
        /// </summary>
        public void Init(int colCount, int rowCount, float cellWidth, float cellHeight)
        {
            ColCount = colCount;
            RowCount = rowCount;
            CellWidth = cellWidth;
            CellHeight = cellHeight;

            chipDatas = new ChipData[colCount, rowCount];
            chips = new Chip[colCount, rowCount];
            cells = new Cell[colCount, rowCount];
            cellPositions = new Vector3[colCount, rowCount];
            respawnPositions = new Vector3[colCount];

            for (int i = 0; i < colCount; i++)
            {
                for (int j = 0; j < rowCount; j++)
                {
                    Vector3 cellPosition = new Vector3();
                    cellPosition.x = (i + 1) * cellWidth - cellWidth * 0.5f - (cellWidth * colCount / 2f);
                    cellPosition.y = (j + 1) * cellHeight - cellHeight * 0.5f - (cellHeight * rowCount / 2f);

                    Cell cell = new GameObject("Cell " + i + "-" + j).AddComponent<Cell>();
                    cell.transform.parent = transform;
                    cell.transform.localPosition = cellPosition;
                    cell.Init(new Pos2(i, j), cellWidth, cellHeight, cellWidth * 0.15f);

                    cells[i, j] = cell;
                    cellPositions[i, j] = cellPosition;
                }
            }
            // Each column's respawn point is one cell height above its top cell, the one with the
            // highest row index.
            for (int i = 0; i < colCount; i++)
            {
                respawnPositions[i] = cells[i, rowCount - 1].transform.localPosition;
                respawnPositions[i].y += cellHeight;
            }

        }

        public Vector3 GetCellPosition(Pos2 pos)
        {
            return GetCellPosition(pos.x, pos.y);
        }
        public Vector3 GetCellPosition(int col, int row)
        {
            return cellPositions[col, row];
        }

        /// <summary>
        /// Every cell's collider becomes Big and then only the selected one becomes Small;
        /// UnselectCells sets them all back to Normal. pos must be on the board or the indexing
        /// throws.
        /// </summary>
        public void SelectCell(Pos2 pos)
        {
            for (int i = 0; i < ColCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    cells[i, j].SetColaderSize(Cell.ColliderSizeType.Big);
                }
            }
            cells[pos.x, pos.y].SetColaderSize(Cell.ColliderSizeType.Small);
        }
        public void UnselectCells()
        {
            for (int i = 0; i < ColCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    cells[i, j].SetColaderSize(Cell.ColliderSizeType.Normal);
                }
            }
        }

        public void SetChip(Chip value, Pos2 pos)
        {
            SetChip(value, pos.x, pos.y);
        }
        public void SetChip(Chip value, int col, int row)
        {
            chips[col, row] = value;
        }

        public Chip GetChip(Pos2 pos)
        {
            return GetChip(pos.x, pos.y);
        }
        public Chip GetChip(int col, int row)
        {
            return chips[col, row];
        }

        public Vector3 GetRespawnPosition(int col)
        {
            return respawnPositions[col];
        }

        public bool IsExist(Pos2 pos)
        {
            return IsExist(pos.x, pos.y);
        }
        /// <summary>
        /// Bounds check; MatchChipType relies on it so that pattern offsets may point off the
        /// board.
        /// </summary>
        public bool IsExist(int col, int row)
        {
            return (col > -1 && col < ColCount && row > -1 && row < RowCount);
        }

        /// <summary>
        /// True only for orthogonal neighbours one step apart; diagonal cells and the same position
        /// give false. For example (2,3) and (2,4) are beside each other, while (2,3) and (3,4) are
        /// not.
        /// </summary>
        public bool IsBeside(Pos2 pos1, Pos2 pos2)
        {
            if (pos1.x == pos2.x)
            {
                if (Mathf.Abs(pos1.y - pos2.y) == 1)
                {
                    return true;
                }
            }
            if (pos1.y == pos2.y)
            {
                if (Mathf.Abs(pos1.x - pos2.x) == 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Must be called before GetNewChipDatas or GetNewChipType, since it creates
        /// predictableRandom and resets the running chip count. Buff placement uses
        /// UnityEngine.Random rather than the seed, so it can differ between runs with the same
        /// seed.
        /// </summary>
        public void SetData(int seed, Dictionary<E_ChipType, float> buffChances, int buffIndexMin, int buffIndexMax, E_ChipType[] bufferChipTypes)
        {
            predictableRandom = new System.Random(seed);
            chipTotalCount = 0;
            buffIndexes.Clear();
            if (buffChances != null)
            {
                foreach (var buffChance in buffChances)
                {
                    // The integer Range excludes buffIndexMax, so indexes run from buffIndexMin to
                    // buffIndexMax-1; each buff type gets one roll, and landing on an index that
                    // is already taken drops that buff.
                    int buffIndex = UnityEngine.Random.Range(buffIndexMin, buffIndexMax);
                    if (UnityEngine.Random.value < buffChance.Value && !buffIndexes.ContainsKey(buffIndex))
                    {
                        buffIndexes.Add(buffIndex, buffChance.Key);
                    }
                }
            }
            // A null buffer becomes an empty array, so GetNewChipType's length check never meets
            // null.
            this.bufferChipTypes = bufferChipTypes == null ? new E_ChipType[0] : bufferChipTypes;
        }

        /// <summary>
        /// Regenerates the whole board until it has no ready-made match and at least one possible
        /// move, then places buffs. Both checks pass isMapping false because they must read the
        /// freshly written chipDatas, not the live chips.
        /// </summary>
        public ChipData[,] GetNewChipDatas(bool withDebuffParrot = false)
        {
            do
            {
                for (int i = 0; i < ColCount; i++)
                {
                    for (int j = 0; j < RowCount; j++)
                    {
                        chipDatas[i, j].isNull = false;
                        // Each call advances chipTotalCount, so the buffer entries are spent on
                        // the first pass, and a retry continues numbering from where the previous
                        // pass stopped.
                        chipDatas[i, j].chipType = GetNewChipType(false, withDebuffParrot);
                        chipDatas[i, j].chipStatus = E_ChipStatus.Normal;
                        chipDatas[i, j].isAvailable = true;
                        chipDatas[i, j].isTrigger = false;
                    }
                }
            } while (IsChipMatch(false) || !IsAvailableStep(false));

            // Buff indexes lower than the cell count are treated as board positions in row order:
            // with ColCount 5, index 7 goes to column 7%5 = 2, row 7/5 = 1. Keys are copied out
            // first because the dictionary is modified while they are placed.
            List<int> tempBuffKeys = new List<int>();
            foreach (var buffIndex in buffIndexes)
            {
                if (buffIndex.Key < ColCount * RowCount)
                {
                    tempBuffKeys.Add(buffIndex.Key);
                }
            }
            foreach (int tempBuffKey in tempBuffKeys)
            {
                chipDatas[tempBuffKey % ColCount, tempBuffKey / ColCount].chipType = buffIndexes[tempBuffKey];
                buffIndexes.Remove(tempBuffKey);
            }

            // Any remaining buff keys are then compared against numbers counted on from the board
            // size, so they apply to chips requested later with withBuffs true.
            chipTotalCount = ColCount * RowCount + 1;
            return chipDatas;
        }

        /// <summary>
        /// Order of precedence: a buffer entry for this running number, then a buff when withBuffs
        /// is set, then a random type.
        /// </summary>
        public E_ChipType GetNewChipType(bool withBuffs = false, bool withDebuffParrot = false)
        {
            chipTotalCount++;
            if (chipTotalCount <= bufferChipTypes.Length)
            {
                return bufferChipTypes[chipTotalCount - 1];
            }
            else if (withBuffs && buffIndexes.ContainsKey(chipTotalCount))
            {
                // Keep random consistency ?
                predictableRandom.Next();

                E_ChipType buffChipType = buffIndexes[chipTotalCount];
                buffIndexes.Remove(chipTotalCount);
                return buffChipType;
            }
            else if (withDebuffParrot)
            {
                // Next excludes its upper bound, so this draws values 0 to 7, one more enum value
                // than the default 0 to 6.
                return (E_ChipType)predictableRandom.Next(0, 8);

            }

            return (E_ChipType)predictableRandom.Next(0, 7);
        }

        /// <summary>
        /// Copies live chip state into chipDatas. An empty cell only sets isNull and keeps its
        /// other fields from before, which every check tolerates because it tests isNull first.
        /// </summary>
        public void MappingChipDatas()
        {
            for (int i = 0; i < ColCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    Chip chip = chips[i, j];
                    if (chip == null)
                    {
                        chipDatas[i, j].isNull = true;
                    }
                    else
                    {
                        chipDatas[i, j].isNull = false;
                        chipDatas[i, j].isAvailable = chip.IsAvailable();
                        chipDatas[i, j].isTrigger = chip.IsTrigger();
                        chipDatas[i, j].chipType = chip.ChipType;
                        chipDatas[i, j].chipStatus = chip.ChipStatus;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the live chips directly rather than the snapshot, and returns every available chip
        /// of the type in column-major order; the list is empty if there is none.
        /// </summary>
        public List<Pos2> GetChipMatcheByType(E_ChipType chipType)
        {
            List<Pos2> chipMatche = new List<Pos2>();
            for (int i = 0; i < ColCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    if (chips[i, j] != null && chips[i, j].IsAvailable() && chips[i, j].ChipType == chipType)
                    {
                        chipMatche.Add(new Pos2(i, j));
                    }
                }
            }
            return chipMatche;
        }

        /// <summary>
        /// Stops at the first run found. Start cells stop two short of the edge because a run of
        /// three needs two more cells.
        /// </summary>
        public bool IsChipMatch(bool isMapping = true)
        {
            if (isMapping)
            {
                MappingChipDatas();
            }

            for (int i = 0; i < RowCount; i++)
            {
                for (int j = 0; j < ColCount - 2; j++)
                {
                    if (GetHorizontalChipMatch(j, i) != null)
                    {
                        return true;
                    }
                }
            }

            for (int i = 0; i < ColCount; i++)
            {
                for (int j = 0; j < RowCount - 2; j++)
                {
                    if (GetVerticalChipMatch(i, j) != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A chip that lies in both a horizontal and a vertical run appears in two lists; the lists
        /// are not merged.
        /// </summary>
        public List<List<Pos2>> GetChipMatches(bool isMapping = true)
        {
            if (isMapping)
            {
                MappingChipDatas();
            }

            chipMatches.Clear();
            List<Pos2> chipMatch;

            for (int i = 0; i < RowCount; i++)
            {
                for (int j = 0; j < ColCount - 2; j++)
                {
                    chipMatch = GetHorizontalChipMatch(j, i);
                    if (chipMatch != null)
                    {
                        chipMatches.Add(chipMatch);
                        // Skips the rest of the run so its tail is not reported again as a shorter
                        // match: a run of four starting at column 0 sets j to 3, and the loop's
                        // increment resumes at 4.
                        j += chipMatch.Count - 1;
                    }
                }
            }

            for (int i = 0; i < ColCount; i++)
            {
                for (int j = 0; j < RowCount - 2; j++)
                {
                    chipMatch = GetVerticalChipMatch(i, j);
                    if (chipMatch != null)
                    {
                        chipMatches.Add(chipMatch);
                        j += chipMatch.Count - 1;
                    }
                }
            }

            return chipMatches;
        }

        /// <summary>
        /// Counts matching chips rightward from (col,row) and returns the whole run, so only the
        /// leftmost start of a run yields its full length. Returns null for a run under three or
        /// for an empty or unavailable start.
        /// </summary>
        private List<Pos2> GetHorizontalChipMatch(int col, int row)
        {
            if (chipDatas[col, row].isNull || !chipDatas[col, row].isAvailable)
            {
                return null;
            }

            int chipMatchCount = 1;
            for (int i = col + 1; i < ColCount; i++)
            {
                if (!MatchChipType(i, row, chipDatas[col, row].chipType))
                {
                    break;
                }
                chipMatchCount++;
            }
            if (chipMatchCount < 3)
            {
                return null;
            }

            List<Pos2> chipMatch = new List<Pos2>();
            for (int i = 0; i < chipMatchCount; i++)
            {
                chipMatch.Add(new Pos2(col + i, row));
            }
            return chipMatch;
        }

        /// <summary>
        /// Same as the horizontal search, but counting upward through higher row indexes.
        /// </summary>
        private List<Pos2> GetVerticalChipMatch(int col, int row)
        {
            if (chipDatas[col, row].isNull || !chipDatas[col, row].isAvailable)
            {
                return null;
            }

            int chipMatchCount = 1;
            for (int i = row + 1; i < RowCount; i++)
            {
                if (!MatchChipType(col, i, chipDatas[col, row].chipType))
                {
                    break;
                }
                chipMatchCount++;
            }
            if (chipMatchCount < 3)
            {
                return null;
            }

            List<Pos2> chipMatch = new List<Pos2>();
            for (int i = 0; i < chipMatchCount; i++)
            {
                chipMatch.Add(new Pos2(col, row + i));
            }
            return chipMatch;
        }

        public bool IsAvailableStep(bool isMapping = true)
        {
            if (GetPossibleChipMatch(isMapping) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans in column-major order, tries the four patterns at each cell and returns the first
        /// hit; an available trigger chip counts as a move on its own. Returns null when the board
        /// has no move.
        /// </summary>
        public Pos2[] GetPossibleChipMatch(bool isMapping = true)
        {
            if (isMapping)
            {
                MappingChipDatas();
            }

            for (int i = 0; i < ColCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    if (MatchPattern(i, j, mustHavePos1, patternPos1, ref possibleChipMatch))
                    {
                        return possibleChipMatch;
                    }
                    if (MatchPattern(i, j, mustHavePos2, patternPos2, ref possibleChipMatch))
                    {
                        return possibleChipMatch;
                    }
                    if (MatchPattern(i, j, mustHavePos3, patternPos3, ref possibleChipMatch))
                    {
                        return possibleChipMatch;
                    }
                    if (MatchPattern(i, j, mustHavePos4, patternPos4, ref possibleChipMatch))
                    {
                        return possibleChipMatch;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes into the shared buffers and hands one back through chipMatch: a single position
        /// for a trigger chip, otherwise the start, its partner and the first pattern chip that
        /// completes the line.
        /// </summary>
        private bool MatchPattern(int col, int row, Pos2 mustHave, Pos2[] pattern, ref Pos2[] chipMatch)
        {
            if (chipDatas[col, row].isNull || !chipDatas[col, row].isAvailable)
            {
                return false;
            }
            else if (chipDatas[col, row].isTrigger)
            {
                possibleChipMatchItem1[0].x = col;
                possibleChipMatchItem1[0].y = row;
                chipMatch = possibleChipMatchItem1;
                return true;
            }
            if (!MatchChipType(col + mustHave.x, row + mustHave.y, chipDatas[col, row].chipType))
            {
                return false;
            }

            for (int i = 0; i < pattern.Length; i++)
            {
                if (MatchChipType(col + pattern[i].x, row + pattern[i].y, chipDatas[col, row].chipType))
                {
                    possibleChipMatchItem3[0].x = col;
                    possibleChipMatchItem3[0].y = row;
                    possibleChipMatchItem3[1].x = col + mustHave.x;
                    possibleChipMatchItem3[1].y = row + mustHave.y;
                    possibleChipMatchItem3[2].x = col + pattern[i].x;
                    possibleChipMatchItem3[2].y = row + pattern[i].y;
                    chipMatch = possibleChipMatchItem3;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike GetPossibleChipMatch, collects every hit into fresh arrays. An available trigger
        /// chip is added by each of the four pattern calls, so it appears four times.
        /// </summary>
        public List<Pos2[]> GetPossibleChipMatches(bool isMapping = true)
        {
            if (isMapping)
            {
                MappingChipDatas();
            }

            possibleChipMatches.Clear();

            for (int i = 0; i < ColCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    MatchPattern(i, j, mustHavePos1, patternPos1, possibleChipMatches);
                    MatchPattern(i, j, mustHavePos2, patternPos2, possibleChipMatches);
                    MatchPattern(i, j, mustHavePos3, patternPos3, possibleChipMatches);
                    MatchPattern(i, j, mustHavePos4, patternPos4, possibleChipMatches);
                }
            }

            return possibleChipMatches;
        }

        /// <summary>
        /// A start cell with several matching pattern offsets adds one triple per offset.
        /// </summary>
        private void MatchPattern(int col, int row, Pos2 mustHave, Pos2[] pattern, List<Pos2[]> matches)
        {
            if (chipDatas[col, row].isNull || !chipDatas[col, row].isAvailable)
            {
                return;
            }
            else if (chipDatas[col, row].isTrigger)
            {
                Pos2[] chipMatch = new Pos2[1];
                chipMatch[0].x = col;
                chipMatch[0].y = row;
                matches.Add(chipMatch);
                return;
            }
            if (!MatchChipType(col + mustHave.x, row + mustHave.y, chipDatas[col, row].chipType))
            {
                return;
            }

            for (int i = 0; i < pattern.Length; i++)
            {
                if (MatchChipType(col + pattern[i].x, row + pattern[i].y, chipDatas[col, row].chipType))
                {
                    Pos2[] chipMatch = new Pos2[3];
                    chipMatch[0].x = col;
                    chipMatch[0].y = row;
                    chipMatch[1].x = col + mustHave.x;
                    chipMatch[1].y = row + mustHave.y;
                    chipMatch[2].x = col + pattern[i].x;
                    chipMatch[2].y = row + pattern[i].y;
                    matches.Add(chipMatch);
                }
            }
        }

        /// <summary>
        /// True only for an on-board, non-empty, available chip of the given type; off-board
        /// coordinates are checked before chipDatas is indexed.
        /// </summary>
        private bool MatchChipType(int col, int row, E_ChipType chipType)
        {
            if (!IsExist(col, row) || chipDatas[col, row].isNull || !chipDatas[col, row].isAvailable || chipDatas[col, row].chipType != chipType)
            {
                return false;
            }
            return true;
        }
    }
}
