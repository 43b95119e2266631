// Stand-in for APTAT.DeploymentCore.Descent.IComputerDescentResultInternal.
namespace APTAT.DeploymentCore.Descent
{
    /// <summary>
    /// The engine's writing side of a computer result.
    /// </summary>
    public interface IComputerDescentResultInternal : IComputerDescentResult
    {
        void SetSystemKind(SystemKind systemKind);

        void SetProgress(int percentage, FormattedText message);

        void Complete(DescentStatus status, FormattedText message, FormattedText shortMessage);
    }
}
