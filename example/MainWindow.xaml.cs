/*
 * Fills the example window's controls once, in the constructor: a fixed file list, the tooth
 * chart's permanent and mixed dentition rows, a hover command that counts its runs in a status
 * text, and the folder tree from the open-dialog model's computer node. The tooth rows come from
 * Jaw, which builds region numbers as quadrant times ten plus tooth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelnoLin.Fundamentals.UI.Controls.Odontogram.Model;
using VelnoLin.Fundamentals.UI.Controls.OpenDialog.Model;

namespace VelnoLin.Fundamentals.UI.Controls.Example
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Must run first: the named controls used below are only set once the XAML has loaded.
            InitializeComponent();

            FilesListView.ItemsSource = new[] { "readme.txt", "picture.png", "notes.md" };

            // Chart order: upper jaw from the right quadrant's back tooth to the left quadrant's
            // back tooth, then the lower jaw likewise.
            ToothChart.PermanentDentionRegion = Jaw(1, 2, 8).Concat(Jaw(4, 3, 8)).ToList();
            // Five teeth per quadrant here, so Jaw(5, 6, 5) gives 55 down to 51, then 61 up to 65.
            ToothChart.MixedDentionRegions = Jaw(5, 6, 5).Concat(Jaw(8, 7, 5)).ToList();

            HoverButton.Command = new StatusCommand(StatusTextBlock);

            // If GetComputer returns null, ItemsSource becomes null and the tree stays empty
            // rather than throwing.
            FolderTreeView.ItemsSource = new OpenDialogModel().GetComputer()?.Children;
        }

        private static IEnumerable<OdontogramAnatomicRegion> Jaw(int rightQuadrant, int leftQuadrant, int teeth)
        {
            // Jaw(1, 2, 8) yields 18, 17 … 11, then 21 … 28. Each number is cast straight to
            // OdontogramAnatomicRegionName, so that enum's values are taken to be these numbers;
            // the same number, as text, is the second argument.
            return Enumerable.Range(1, teeth).Reverse().Select(tooth => rightQuadrant * 10 + tooth)
                .Concat(Enumerable.Range(1, teeth).Select(tooth => leftQuadrant * 10 + tooth))
                .Select(number => new OdontogramAnatomicRegion((OdontogramAnatomicRegionName)number, number.ToString()));
        }

        /// <summary>
        /// The command that ButtonClickHelper runs on hover: it counts its runs in the status text.
        /// </summary>
        private sealed class StatusCommand : ICommand
        {
            private readonly TextBlock _status;
            /// <summary>
            /// Run count held by this instance, so each window's command keeps its own tally.
            /// </summary>
            private int _runs;

            public StatusCommand(TextBlock status) => _status = status;

            /// <summary>
            /// The accessors are empty because CanExecute always returns true, so there is never a
            /// change to report.
            /// </summary>
            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => true;

            /// <summary>
            /// The increment comes before the text is built, so the first run shows 1.
            /// </summary>
            public void Execute(object parameter) => _status.Text = $"Command ran {++_runs} time(s)";
        }
    }
}
