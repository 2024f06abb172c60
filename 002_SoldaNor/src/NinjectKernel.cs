using Ninject;

namespace SoldaNor
{
    /// <summary>
    /// The kernel of the current Editor2 control, loaded with NinjectConfig. Editor2 creates one
    /// per control and disposes it with the control.
    /// </summary>
    class NinjectKernel : StandardKernel
    {
        static NinjectKernel _Instance;

        public NinjectKernel() : base(new NinjectConfig())
        {
            _Instance = this;
        }

        /// <summary>
        /// The most recently created kernel; null before the first one and once it is disposed.
        /// </summary>
        public static NinjectKernel Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// Disposes the kernel's singletons and module. A newer kernel stays the Instance.
        /// </summary>
        public override void Dispose()
        {
            if (_Instance == this)
            {
                _Instance = null;
            }
            base.Dispose();
        }
    }
}
