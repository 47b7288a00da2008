// Stand-in for the solver program that SudokuRunner runs: Sudoku "<name>.in" "<name>.out".
// Reads 81 bytes (row by row, each 0-9, 0 for an empty cell), solves by backtracking and
// writes the 81 solved bytes, or the text "No solution found".
using System.IO;

namespace Sudoku {
	class Program {

		static void Main(string [] args) {
			byte [] grid = File.ReadAllBytes(args[0]);

			if(Solve(grid, 0))
				File.WriteAllBytes(args[1], grid);
			else
				File.WriteAllText(args[1], "No solution found");
		}

		// Fills the cells from place on; clues stay and must fit too.
		static bool Solve(byte [] grid, int place) {
			if(place == 81)
				return true;

			if(grid[place] > 0)
				return Fits(grid, place, grid[place]) && Solve(grid, place + 1);

			for(byte v=1;v<=9;v++) {
				if(Fits(grid, place, v)) {
					grid[place] = v;
					if(Solve(grid, place + 1))
						return true;
				}
			}

			grid[place] = 0;
			return false;
		}

		// True when no other cell in the row, column or 3x3 box holds v.
		static bool Fits(byte [] grid, int place, byte v) {
			int row = place / 9;
			int col = place % 9;
			int start = (row/3)*3*9+(col/3)*3;

			for(int i=0;i<9;i++) {
				int inRow = row*9+i;
				int inCol = i*9+col;
				int inCube = start + (i/3)*9 + i%3;
				if((inRow != place && grid[inRow] == v) || (inCol != place && grid[inCol] == v) || (inCube != place && grid[inCube] == v))
					return false;
			}

			return true;
		}
	}
}
