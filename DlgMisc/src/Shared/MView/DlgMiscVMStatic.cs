/*
 * Creates one shared DlgMiscVMFactory and reads its resources on first access. The lock makes
 * concurrent first accesses create and initialise a single instance, which every later access
 * returns.
 */
namespace DlgMisc.Shared.MView
{
    internal class DlgMiscVMStatic
    {
        private static DlgMiscVMFactory _dlgMiscVMFactory = null;
        private static readonly object padlock = new object();

        public static DlgMiscVMFactory ViewModelFactory
        {
            get
            {
                lock (padlock)
                {
                    if (_dlgMiscVMFactory == null)
                    {
                        _dlgMiscVMFactory = new DlgMiscVMFactory();
                        _dlgMiscVMFactory.ReadResourceDLL();                    
                    }
                    return _dlgMiscVMFactory;
                } 
            }
        }
    }
}
