using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.Shared;

namespace LANTENOR.IDBAnalyzer.Shell
{
    /// <summary>
    /// The main window: composes the modules, hosts the view of the current one
    /// and receives the modules' messages.
    /// </summary>
    public partial class ShellWindow : Window
    {
        private const string MainModuleName = "MainModuleViewModel";
        private const string MergeModuleName = "MergeModuleViewModel";
        private const string AnalysisModuleName = "AnalysisModuleViewModel";

        private readonly ApplicationContext _context = new ApplicationContext();
        private readonly List<IModule> _initializedModules = new List<IModule>();
        private CompositionContainer _container;

        public ShellWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The module exports found next to the program
        /// </summary>
        [ImportMany(typeof(IModule))]
        public IEnumerable<Lazy<IModule, IModuleMetadata>> Modules { get; set; }

        /// <summary>
        /// Composes the modules found next to the program, registers the services
        /// and shows the Main module, which selects the statistical software the others need.
        /// </summary>
        public void Start()
        {
            _container = new CompositionContainer(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, "LANTENOR.IDBAnalyzer.*Module.dll"));
            _container.ComposeParts(this);

            _context.ServicePool.AddService<IModuleService>(new ModuleService(Modules));
            _context.MessageBroker.AddReceiver<NotificationMessage>(this, OnMessage);

            ShowModule(MainModuleName);
        }

        /// <summary>
        /// Initializes the module at each entry and shows its view.
        /// </summary>
        private void ShowModule(string name)
        {
            Lazy<IModule, IModuleMetadata> export = Modules.FirstOrDefault(m => m.Metadata.Name == name);
            if (export == null)
            {
                StatusText.Text = name + " is not available.";
                return;
            }

            IModule module = export.Value;
            module.Initialize(_context);
            if (!_initializedModules.Contains(module))
            {
                _initializedModules.Add(module);
            }

            ModuleHost.Content = module.GetView();
        }

        /// <summary>
        /// Navigates on the modules' messages; any other text is the status line.
        /// </summary>
        private void OnMessage(NotificationMessage message)
        {
            switch (message.Text)
            {
                case "OpenMergeModuleView":
                    ShowModule(MergeModuleName);
                    break;
                case "OpenAnalysisModuleView":
                    ShowModule(AnalysisModuleName);
                    break;
                case "OpenMainModuleView":
                    ShowModule(MainModuleName);
                    break;
                case "CloseWindowView":
                    Close();
                    break;
                default:
                    StatusText.Text = message.Text;
                    break;
            }
        }

        /// <summary>
        /// Terminates each initialized module; closing is refused when one of them refuses.
        /// </summary>
        private void ShellWindow_Closing(object sender, CancelEventArgs e)
        {
            foreach (IModule module in _initializedModules)
            {
                if (!module.Terminate())
                {
                    e.Cancel = true;
                    return;
                }
            }
        }
    }
}
