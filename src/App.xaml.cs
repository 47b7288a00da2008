using System.Windows;

namespace SudokuRunner {
	public partial class App : Application {
	}
}
