using System.Collections.Generic;
using System.Linq;
using Lanvedex;
using Lanvedex.Game;
using UnityEngine;
using Xunit;

namespace LigaPirata.Tests
{
    public class GridTests : FreshState
    {
        // Rows from the top (row 4) to the bottom (row 0), one digit per E_ChipType. No line of three;
        // swapping (3,0)-(3,1) makes a row up to the right edge, (1,3)-(2,3) a column up to the top; no other swap makes a line.
        private static readonly string[] Board = { "41421", "43142", "21001", "23202", "31123" };

        private static Grid NewGrid(int seed, E_ChipType[] bufferChipTypes, out ChipData[,] chips)
        {
            var grid = new GameObject("Grid").AddComponent<Grid>();
            grid.Init(5, 5, 1f, 1f);
            grid.SetData(seed, null, 0, 0, bufferChipTypes);
            chips = grid.GetNewChipDatas();
            return grid;
        }

        // As GameProcess swaps two chips before it asks the grid for matches (its chip datas are the grid's own).
        private static void Swap(ChipData[,] chips, int col1, int row1, int col2, int row2)
        {
            (chips[col1, row1].chipType, chips[col2, row2].chipType) = (chips[col2, row2].chipType, chips[col1, row1].chipType);
        }

        [Fact]
        public void A_board_of_given_chips_matches_only_after_a_swap_that_lines_up_three()
        {
            var buffer = new List<E_ChipType>();
            for (int col = 0; col < 5; col++)
                for (int row = 0; row < 5; row++)
                    buffer.Add((E_ChipType)(Board[4 - row][col] - '0'));
            Grid grid = NewGrid(1, buffer.ToArray(), out ChipData[,] chips);

            Assert.Equal(E_ChipType.Revolver, chips[3, 0].chipType);
            Assert.False(grid.IsChipMatch(false));
            Assert.True(grid.IsAvailableStep(false));

            Swap(chips, 0, 0, 1, 0);
            Assert.Empty(grid.GetChipMatches(false));
            Swap(chips, 0, 0, 1, 0);

            Swap(chips, 3, 0, 3, 1);
            Assert.Equal(new[] { new Pos2(2, 1), new Pos2(3, 1), new Pos2(4, 1) }, Assert.Single(grid.GetChipMatches(false)));
            Swap(chips, 3, 0, 3, 1);

            Swap(chips, 1, 3, 2, 3);
            Assert.Equal(new[] { new Pos2(1, 2), new Pos2(1, 3), new Pos2(1, 4) }, Assert.Single(grid.GetChipMatches(false)));
        }

        // Seed 11: the first board dealt has no move, so the grid must deal again.
        [Fact]
        public void The_same_seed_deals_the_same_board_with_no_ready_line_but_a_move()
        {
            Grid grid = NewGrid(11, null, out ChipData[,] first);
            var dealt = (ChipData[,])first.Clone();
            NewGrid(11, null, out ChipData[,] second);

            Assert.Equal(dealt, second);
            Assert.False(grid.IsChipMatch(false));
            Assert.True(grid.IsAvailableStep(false));
        }

        // A board with no two equal neighbours (types 2,3,5,6) and no move; then lines drawn on it as the code finds them:
        // rows (bottom up) before columns, an L or a T as one row and one column that share the corner chip.
        [Fact]
        public void Lines_of_four_and_five_and_L_and_T_shapes_are_found_as_rows_and_columns_and_a_board_without_a_move_has_no_step()
        {
            Grid grid = NewGrid(3, null, out ChipData[,] chips);
            for (int c = 0; c < 5; c++)
                for (int r = 0; r < 5; r++)
                    chips[c, r].chipType = new[] { E_ChipType.Revolver, E_ChipType.Bomb, E_ChipType.Blades, E_ChipType.Shield }[(c + 2 * r) % 4];
            Assert.False(grid.IsChipMatch(false));
            Assert.False(grid.IsAvailableStep(false));
            chips[0, 0].chipType = chips[1, 0].chipType = chips[3, 0].chipType;
            Assert.Equal(new[] { new Pos2(0, 0), new Pos2(1, 0), new Pos2(3, 0) }, grid.GetPossibleChipMatch(false));

            foreach (var (c, r, type) in new[] { (0, 0, 0), (1, 0, 0), (2, 0, 0), (3, 0, 0), (4, 0, 0), (4, 1, 1), (4, 2, 1), (4, 3, 1), (4, 4, 1),
                (0, 4, 4), (1, 4, 4), (2, 4, 4), (0, 3, 4), (0, 2, 4), (1, 3, 7), (2, 3, 7), (3, 3, 7), (2, 1, 7), (2, 2, 7) })
                chips[c, r].chipType = (E_ChipType)type;
            var lines = grid.GetChipMatches(false).Select(line => string.Join(" ", line.Select(p => p.x + "," + p.y))).ToList();
            Assert.Equal(new[] { "0,0 1,0 2,0 3,0 4,0", "1,3 2,3 3,3", "0,4 1,4 2,4", "0,2 0,3 0,4", "2,1 2,2 2,3", "4,1 4,2 4,3 4,4" }, lines);
        }
    }
}
