using System;
using System.Windows;
using System.Windows.Controls;

namespace SLA
{
    /// <summary>
    /// Interaction logic for GestureWindow.xaml
    /// </summary>
    public partial class GestureWindow : Window
    {
        private ComboBox gestures;

        public GestureWindow(ComboBox gestures)
        {
            InitializeComponent();
            this.gestures = gestures;
        }

        /// <summary>
        /// Adds the item the way btnCargar_Click builds them and selects it. The Name setter
        /// throws on a name that is not an identifier; the window then stays open.
        /// </summary>
        private void btnAceptar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(txtNombre.Text))
                    throw new ArgumentException();

                ComboBoxItem item = new ComboBoxItem()
                {
                    Name = txtNombre.Text,
                    Tag = txtTexto.Text,
                    Content = txtNombre.Text
                };
                gestures.Items.Add(item);
                gestures.SelectedItem = item;
                this.Close();
            }
            catch (ArgumentException)
            {
                MessageBox.Show("Nombre no válido: use letras, números o '_', sin espacios, y empiece con una letra.");
            }
        }
    }
}
