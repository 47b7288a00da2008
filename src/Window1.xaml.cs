/*
 * For each "*.in" file in the current directory, this runs the program named in the command-line
 * box with that file and a matching ".out" path, times it, and adds a titled panel to the wrap
 * panel. run_Click then reads both files through ReadFile. ReadFile turns a missing, empty or
 * wrongly sized grid into an ASCII message, which run_Click detects because its first byte is 32
 * or above. IsValidCell checks each answer cell against the clues and against row, column and box
 * uniqueness. Any failed cell, out-of-range value or message turns the title red and bold.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Diagnostics;

namespace SudokuRunner {
	public partial class Window1 : Window {

		public Window1() {
			InitializeComponent();
			// Execute starts whatever this text names, so it must resolve to a runnable program
			// without shell execution.
			commandLine.Text = "Sudoku";
		}

		private void run_Click(object sender, RoutedEventArgs e) {
			wrapPanel.Children.Clear();

			// Only the top-level directory is searched.
			string [] files = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.in");

			foreach(string file in files) {
				string name = Path.GetFileNameWithoutExtension(file);
				
				Grid main = new Grid();
				main.Margin = new Thickness(5);
				wrapPanel.Children.Add(main);

				main.RowDefinitions.Add(new RowDefinition());
				main.RowDefinitions.Add(new RowDefinition());
				
				Grid top = new Grid();
				Grid.SetRow(top, 0);
				main.Children.Add(top);

				Label title = new Label();
				top.Children.Add(title);

				Grid answer = new Grid();
				Grid.SetRow(answer, 1);
				main.Children.Add(answer);

				string outputFile = Path.ChangeExtension(file, ".out");
				
				// Each path is quoted so that paths with spaces still arrive as exactly two
				// arguments, for example "C:\p\a.in" "C:\p\a.out".
				string args = "\"" + file + "\" \"" + outputFile + "\"";

				// The solver runs synchronously on the UI thread, so the window does not refresh
				// until every file has been processed.
				TimeSpan timeElapsed = Execute(args);
				title.Content = name + " (" + timeElapsed.TotalSeconds + " secs)";

				byte [] puzzle = ReadFile(file);
				byte [] ans = ReadFile(outputFile);

				SolidColorBrush errorForeground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("red"));
				bool errors = false;

				// Grid values 0 to 9 are raw bytes below printable ASCII. In that case ReadFile
				// has already ensured exactly 81 bytes, so ansIndex stays in range.
				if(ans[0] < 32) {	// resembles a grid, not just an output message

					for(int i=0;i<9;i++) {
						answer.RowDefinitions.Add(new RowDefinition());
						answer.ColumnDefinitions.Add(new ColumnDefinition());
					}

					SolidColorBrush good = new SolidColorBrush((Color)ColorConverter.ConvertFromString("darkblue"));
					SolidColorBrush alternate = new SolidColorBrush((Color)ColorConverter.ConvertFromString("aliceblue"));
					
					Thickness cellSpacing = new Thickness(1);

					int ansIndex = 0;

					for(int row=0;row<9;row++) {
						for(int col=0;col<9;col++) {
							Grid cell = new Grid();
							cell.Margin = cellSpacing;
							cell.Background = alternate;
							Grid.SetRow(cell, row);
							Grid.SetColumn(cell, col);
							answer.Children.Add(cell);

							Label val = new Label();
							cell.Children.Add(val);

							// These are all in 0-9 internal format
							if(ans[ansIndex] >= 0 && ans[ansIndex] <= 9) {
								val.Content = Convert.ToChar(ans[ansIndex] + '0');
								if(IsValidCell(puzzle, ans, row, col)) {
									val.Foreground = good;
								}
								else {
									val.Foreground = errorForeground;
									errors = true;
								}

								// Cells that were non-zero in the input are clues and shown in
								// bold; puzzle is indexed without a length check, so an input file
								// shorter than 81 bytes fails here.
								if(puzzle[ansIndex] > 0) {
									val.FontWeight = FontWeights.Bold;
								}
							}
							else {
								// Any byte above 9 lands here, because byte values are never
								// negative.
								val.Content = "?";
								val.Foreground = errorForeground;
								errors = true;
							}

							ansIndex++;
						}
					}
				}

				else {	// probably a message "No solution found" or similar
					Label messageLabel = new Label();
					answer.Children.Add(messageLabel);
					// This text is either a ReadFile message or the solver's own text output of up
					// to 82 bytes.
					messageLabel.Content = System.Text.ASCIIEncoding.ASCII.GetString(ans);
					messageLabel.FontWeight = FontWeights.Bold;
					messageLabel.Foreground = errorForeground;
					errors = true;
				}

				if(errors) {
					title.Foreground = errorForeground;
					title.FontWeight = FontWeights.Bold;
				}
			}
		}

		bool IsValidCell(byte [] initialGrid, byte [] answerGrid, int row, int col) {
			// Cells are stored row-major, so row 4, column 7 gives place 43.
			int place = row * 9 + col;
			
			// Clue cells skip the uniqueness checks and only need to match the input.
			if(initialGrid[place] > 0) {	// prefilled clue cells must match
				if(answerGrid[place] != initialGrid[place])
					return false;

				return true;
			}

			if(answerGrid[place] == 0)	// an empty cell is unsolved
				return false;
			
			int count = 0;

			// The count includes the cell itself, so a count of 1 means no duplicate.
			for(int i=row*9;i<row*9+9;i++) {
				if(answerGrid[place] == answerGrid[i])
					count++;
			}
			
			if(count != 1)	// must occur exactly once in row
				return false;
			
			count = 0;

			for(int i=col;i<81;i+=9) {
				if(answerGrid[place] == answerGrid[i])
					count++;
			}
			
			if(count != 1)	// must occur exactly once in col
				return false;
			
			count = 0;

			// This is the top-left index of the cell's 3x3 box. For row 4, column 7 it is 27 + 6 =
			// 33, covering 33-35, 42-44 and 51-53.
			int start = (row/3)*3*9+(col/3)*3;

			for(int i=0;i<3;++i) {
				for(int j=0;j<3;++j) {
					int cube = start + i*9 + j;
					if(answerGrid[place] == answerGrid[cube])
						count++;
				}
			}
			
			if(count != 1)	// must occur exactly once in cube
				return false;

			return true;
		}

		byte[] ReadFile(string file) {
			if(!File.Exists(file))
				return System.Text.ASCIIEncoding.ASCII.GetBytes("Output file not found");

			BinaryReader reader = new BinaryReader(File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
			// Reading one byte past 81 lets an overlong grid fail the length check below.
			byte [] rArray = reader.ReadBytes(82);
			reader.Close();

			if(rArray.GetLength(0) == 0)
				return System.Text.ASCIIEncoding.ASCII.GetBytes("Zero length output file");

			// The length is checked only for grid-like data. Text output is passed through as it
			// is.
			if(rArray[0] < 32 && rArray.GetLength(0) != 81)
				return System.Text.ASCIIEncoding.ASCII.GetBytes("Answer is not 81 bytes");

			return rArray;
		}

		TimeSpan Execute(string args) {

			Process program = new Process();
			program.StartInfo.UseShellExecute = false;
			program.StartInfo.RedirectStandardOutput = false;
			program.StartInfo.FileName = commandLine.Text;
			program.StartInfo.Arguments = args;
			// Wall-clock time from DateTime.Now, which includes process startup.
			DateTime startTime = System.DateTime.Now;
			program.Start();
			program.WaitForExit();
			DateTime endTime = System.DateTime.Now;
			program.Dispose();
			return endTime - startTime;
		}
	}
}
