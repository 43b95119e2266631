// Stand-in for APTAT.Common.ICompositionHelper.
namespace APTAT.Common
{
    /// <summary>
    /// Registration side of the container, handed to dependency modules.
    /// </summary>
    public interface ICompositionHelper
    {
        void Register<TI, TImpl>() where TImpl : TI;

        void RegisterSingleton<TI, TImpl>() where TImpl : TI;
    }
}
