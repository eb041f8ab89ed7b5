/*
 * Lets the user pick a matrix order from 3 to 6, builds a grid of that many text boxes and
 * computes the determinant of the typed values. An order radio handler clears the old input grid,
 * records the order and calls TB_Generator. calculate_Click later reads that many rows and columns
 * from intb into the field a and passes them to detr, which recurses through cofactor. The order
 * field, the intb boxes and the inputGrid/gr pair are shared between these steps, so an order must
 * be chosen before calculating. The remaining handlers drive dragging, closing, minimizing and the
 * header button images.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DeterminantSolver
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        int order;
        /// <summary>
        /// Sized 8 by 8, though only the top-left order-by-order block is filled and read; boxes
        /// left from a larger earlier order keep their slots but are not read once order shrinks.
        /// </summary>
        TextBox[,] intb = new TextBox[8, 8];
        double[,] inmat = new double[8, 8];
        /// <summary>
        /// Holds the parsed values; detr only reads indices below order, so the unused part of this
        /// 6 by 6 array does not affect the result.
        /// </summary>
        double[,] a = new double[6, 6];
        /// <summary>
        /// inputGrid holds the text boxes and gr the framing group box; both are kept so the next
        /// order change can remove them.
        /// </summary>
        Grid inputGrid;
        GroupBox gr;
        public MainWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// DragMove moves the window with the mouse and needs the left button to be held down when
        /// it is called.
        /// </summary>
        private void AppHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void closeButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void minimizeButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Removes the previous group box, then builds an ord-by-ord grid of 30-pixel rows and
        /// 60-pixel columns, each cell a 24 by 50 box wired to the key filter. The group box and
        /// grid are added to inGrid as separate centered children, so the box draws around the
        /// grid; for ord 4 the grid is 120 by 240 and the box 150 by 256.
        /// </summary>
        public void TB_Generator(int ord)
        {
            try
            {
                // The radio handlers remove inputGrid and this call removes gr, so together the
                // old pair is cleared before a new one is added.
                inGrid.Children.Remove(gr);
            }
            catch (Exception) { }
            inputGrid = new Grid();
            inputGrid.VerticalAlignment = VerticalAlignment.Center;
            inputGrid.HorizontalAlignment = HorizontalAlignment.Center;
            inputGrid.Height = ord * 30;
            inputGrid.Width = ord * 60;



            RowDefinition[] rdef = new RowDefinition[ord];

            ColumnDefinition[] cdef = new ColumnDefinition[ord];

            for (int a1 = 0; a1 < ord; a1++)
            {
                rdef[a1] = new RowDefinition();
                rdef[a1].Height = new GridLength(30);
                cdef[a1] = new ColumnDefinition();
                cdef[a1].Width = new GridLength(60);
                inputGrid.RowDefinitions.Add(rdef[a1]);
                inputGrid.ColumnDefinitions.Add(cdef[a1]);
            }


            for (int a1 = 0; a1 < ord; a1++)
            {
                for (int a2 = 0; a2 < ord; a2++)
                {
                    intb[a1, a2] = new TextBox();
                    intb[a1, a2].Height = 24;
                    intb[a1, a2].Width = 50;
                    intb[a1, a2].KeyDown += textBox_KeyDown;
                    intb[a1, a2].VerticalAlignment = VerticalAlignment.Center;
                    intb[a1, a2].HorizontalAlignment = HorizontalAlignment.Center;
                    // Row comes from a1 and column from a2, matching intb[row, column] as
                    // calculate_Click reads it.
                    Grid.SetRow(intb[a1, a2], a1);
                    Grid.SetColumn(intb[a1, a2], a2);
                    inputGrid.Children.Add(intb[a1, a2]);


                }

            }
            gr = new GroupBox();
            gr.Height = (30 * ord) + 30;
            gr.Width = (60 * ord) + 16;

            gr.VerticalAlignment = VerticalAlignment.Center;
            gr.HorizontalAlignment = HorizontalAlignment.Center;
            gr.Header = ord + " X " + ord + "Matrix";
            inGrid.Children.Add(gr);
            inputGrid.VerticalAlignment = VerticalAlignment.Center;
            inputGrid.HorizontalAlignment = HorizontalAlignment.Center;
            inGrid.Children.Add(inputGrid);
        }

        /// <summary>
        /// Marks the key handled unless it is a digit, Tab, a minus typed into an empty box, or a
        /// decimal point when the text has none yet. The minus test looks at the whole text rather
        /// than the caret, so a sign can only be typed first.
        /// </summary>
        public void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            bool block = true;
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Subtract ||
                e.Key == Key.Decimal || e.Key == Key.Tab || e.Key == Key.OemMinus || e.Key == Key.OemPeriod)
            {
                string s = textBox.Text;

                if (e.Key == Key.Subtract || e.Key == Key.OemMinus)
                {
                    if (s.IndexOf('-') == -1)
                    {
                        if (s.Length == 0)
                        {
                            block = false;
                        }
                    }
                }
                else if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
                {
                    if (s.IndexOf('.') == -1)
                    {
                        block = false;
                    }
                }
                else
                {
                    block = false;
                }
            }
            if (block)
            {
                e.Handled = true;
            }


        }
        /// <summary>
        /// Laplace expansion along the first row: each entry a[0, x] times the determinant of its
        /// minor, added when x is even and subtracted when odd. For [[1,2],[3,4]] this gives 1*4 -
        /// 2*3 = -2. The work grows factorially with ord, which the 3 to 6 range keeps small.
        /// </summary>
        public double detr(double[,] a, int ord)
        {
            if (ord == 1)
                return a[ord - 1, ord - 1];
            else
            {
                double d = 0;
                for (int x = 0; x < ord; x++)
                {
                    // (x + 2) % 2 is zero exactly when x is even, giving the sign (-1)^x; cofactor
                    // takes a one-based position, so x + 1 names column x.
                    if ((1 + x + 1) % 2 == 0)
                        d = d + ((a[0, x]) * detr(cofactor(a, ord, x + 1), ord - 1));
                    else
                        d = d - ((a[0, x]) * detr(cofactor(a, ord, x + 1), ord - 1));
                }
                return d;
            }
        }
        /// <summary>
        /// Builds the (ord-1) square minor that drops row 0 and the one-based column pos, copying
        /// the other entries in row-major order. For ord 3 and pos 2 it keeps columns 0 and 2 of
        /// rows 1 and 2.
        /// </summary>
        public double[,] cofactor(double[,] a, int ord, int pos)
        {
            double[,] cofac = new double[ord - 1, ord - 1];
            int row = 0;
            int column = 0;
            for (int a1 = 0; a1 < ord; a1++)
            {
                for (int a2 = 0; a2 < ord; a2++)
                {
                    if (a1 == 0 || (a1 != 0 && a2 == pos - 1))
                    {
                        continue;
                    }

                    else
                    {
                        cofac[row, column] = a[a1, a2];
                        column++;
                    }

                }
                // Row 0 copies nothing, so column stays 0 and row does not advance; every later
                // row fills exactly ord-1 cells before moving to the next target row.
                if (column == ord - 1)
                {
                    column = 0;
                    row++;
                }
            }
            return cofac;
        }


        /// <summary>
        /// Each order handler clears the old input grid, shows the calculate button and rebuilds
        /// the boxes; order is set before TB_Generator so calculate_Click reads the matching block.
        /// </summary>
        private void rb3_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                inGrid.Children.Remove(inputGrid);
            }
            catch (Exception) { }
            initialLabel.Visibility = Visibility.Hidden;
            calculate.Visibility = Visibility.Visible;
            order = 3;
            TB_Generator(3);
        }

        private void rb4_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                inGrid.Children.Remove(inputGrid);
            }
            catch (Exception) { }
            initialLabel.Visibility = Visibility.Hidden;
            calculate.Visibility = Visibility.Visible;
            order = 4;
            TB_Generator(4);
        }

        private void rb5_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                inGrid.Children.Remove(inputGrid);
            }
            catch (Exception) { }
            initialLabel.Visibility = Visibility.Hidden;
            calculate.Visibility = Visibility.Visible;
            order = 5;
            TB_Generator(5);
        }

        /// <summary>
        /// Same steps as the other order handlers, with the label hidden first.
        /// </summary>
        private void rb6_Checked(object sender, RoutedEventArgs e)
        {
            initialLabel.Visibility = Visibility.Hidden;
            try
            {
                inGrid.Children.Remove(inputGrid);
            }
            catch (Exception) { }
            calculate.Visibility = Visibility.Visible;
            order = 6;
            TB_Generator(6);
        }

        private void calculate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                for (int a1 = 0; a1 < order; a1++)
                {
                    for (int a2 = 0; a2 < order; a2++)
                    {
                        a[a1, a2] = Convert.ToDouble(intb[a1, a2].Text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    }
                }


                double d = detr(a, order);
                // Concatenation formats the result with the current culture.
                outputLabel.Content = "  =   " + d;
            }
            catch
            {
                MessageBox.Show("Please Enter correct data!");
            }

        }

        /// <summary>
        /// Swaps the close image for its alternative while the pointer is directly over it, and
        /// back when it leaves.
        /// </summary>
        private void closeButton_IsMouseDirectlyOverChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                closeButton.Source = new BitmapImage(new Uri("/DeterminantSolver;component/closefade.jpg", UriKind.Relative));
            }
            else
            {
                closeButton.Source = new BitmapImage(new Uri("/DeterminantSolver;component/close.jpg", UriKind.Relative));
            }

        }

        /// <summary>
        /// Same image swap for the minimize button.
        /// </summary>
        private void minimizeButton_IsMouseDirectlyOverChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                minimizeButton.Source = new BitmapImage(new Uri("/DeterminantSolver;component/minimizefade.jpg", UriKind.Relative));
            }
            else
            {
                minimizeButton.Source = new BitmapImage(new Uri("/DeterminantSolver;component/minimize.jpg", UriKind.Relative));
            }
        }
    }
}
