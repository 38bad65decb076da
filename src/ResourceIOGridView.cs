/*
 * A DataGridView subclass with the usual designer scaffolding: a component container made in
 * InitializeComponent, optional registration with a parent container, and disposal of that
 * container together with the grid.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class ResourceIOGridView : DataGridView
    {
        private System.ComponentModel.IContainer components = null;

        public ResourceIOGridView()
        {
            InitializeComponent();
        }

        public ResourceIOGridView(System.ComponentModel.IContainer container)
        {
            // Adding the grid to the given container lets that container dispose the grid along
            // with its other components.
            container.Add(this);

            InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            // The owned container is disposed only when called through Dispose and not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
