using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DataReports.Design
{
    /// <summary>
    /// Root designer of obtaDexReport; its view is the DesignerPanel. There is no Designer
    /// attribute on obtaDexReport (DataReports does not reference this assembly): the host
    /// registers this designer with TypeDescriptor.AddAttributes before it loads a report.
    /// </summary>
    internal class ReportRootDesigner_zm : ComponentDesigner, IRootDesigner
    {
        private DesignerPanel _Panel_pm;
        private int _TransactionDepth_pm;

        internal IDesignerHost Host
        {
            get { return (IDesignerHost)GetService(typeof(IDesignerHost)); }
        }

        internal IToolboxService ToolService
        {
            get { return (IToolboxService)GetService(typeof(IToolboxService)); }
        }

        /// <summary>
        /// True inside the application's end-user designer, which offers itself as a service.
        /// </summary>
        internal bool IsEndUserDesigner
        {
            get { return GetService(typeof(UserDesigner)) != null; }
        }

        internal DesignerPanel Panel
        {
            get { return _Panel_pm; }
        }

        /// <summary>
        /// The image list has to reach the panel before any load (the Detail band draws image 10),
        /// and only once (SetImage also builds the context menus).
        /// </summary>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            _Panel_pm = new DesignerPanel(this);
            ImageList images = (ImageList)GetService(typeof(ImageList));
            if (images == null)
                images = UserDesigner.CreateImageList();
            _Panel_pm.SetImage(ref images);
            _Panel_pm.Report = (obtaDexReport)component;
            _Panel_pm.LoadNew();

            IComponentChangeService cs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (cs != null)
            {
                cs.ComponentAdded += new ComponentEventHandler(_Panel_pm.OnComponentAdded);
                cs.ComponentRemoved += new ComponentEventHandler(_Panel_pm.OnComponentRemoved);
                cs.ComponentChanged += new ComponentChangedEventHandler(_Panel_pm.OnComponentChanged);
            }
            IDesignerHost host = Host;
            host.TransactionOpened += new EventHandler(OnTransactionOpened_pm);
            host.TransactionClosed += new DesignerTransactionCloseEventHandler(OnTransactionClosed_pm);
            host.Activated += new EventHandler(_Panel_pm.OnDesignerActivate);
            host.Deactivated += new EventHandler(_Panel_pm.OnDesignerDeactivate);
            _Panel_pm.IsActive = true;
        }

        /// <summary>
        /// The panel clears its records on every Opened, but the host opens nested transactions
        /// (DestroyComponent opens one): only the outermost Opened and its Closed are passed on.
        /// </summary>
        private void OnTransactionOpened_pm(object sender_pm, EventArgs e)
        {
            if (_TransactionDepth_pm++ == 0)
                _Panel_pm.OnDesignerTransactionOpened(sender_pm, e);
        }

        private void OnTransactionClosed_pm(object sender_pm, DesignerTransactionCloseEventArgs e)
        {
            if (_TransactionDepth_pm > 0)
                _TransactionDepth_pm--;
            if (_TransactionDepth_pm == 0)
                _Panel_pm.OnDesignerTransactionClosed(sender_pm, e);
        }

        ViewTechnology[] IRootDesigner.SupportedTechnologies
        {
            get { return new ViewTechnology[] { ViewTechnology.Default }; }
        }

        object IRootDesigner.GetView(ViewTechnology technology)
        {
            if (technology != ViewTechnology.Default)
                throw new ArgumentException("Not a supported view technology", "technology");
            return _Panel_pm;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _Panel_pm != null)
            {
                IComponentChangeService cs = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                if (cs != null)
                {
                    cs.ComponentAdded -= new ComponentEventHandler(_Panel_pm.OnComponentAdded);
                    cs.ComponentRemoved -= new ComponentEventHandler(_Panel_pm.OnComponentRemoved);
                    cs.ComponentChanged -= new ComponentChangedEventHandler(_Panel_pm.OnComponentChanged);
                }
                IDesignerHost host = Host;
                if (host != null)
                {
                    host.TransactionOpened -= new EventHandler(OnTransactionOpened_pm);
                    host.TransactionClosed -= new DesignerTransactionCloseEventHandler(OnTransactionClosed_pm);
                    host.Activated -= new EventHandler(_Panel_pm.OnDesignerActivate);
                    host.Deactivated -= new EventHandler(_Panel_pm.OnDesignerDeactivate);
                }
                _Panel_pm.IsActive = false;
                _Panel_pm.Dispose();
                _Panel_pm = null;
            }
            base.Dispose(disposing);
        }
    }
}
