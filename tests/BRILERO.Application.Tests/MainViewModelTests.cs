using BRILERO.Application.ViewModels;
using Xunit;

namespace BRILERO.Application.Tests
{
    /// <summary>
    /// The view model's rules that run without WPF: address entry checks and the deploy condition.
    /// </summary>
    public class MainViewModelTests
    {
        private readonly MainViewModel _viewModel = Tool.Resolve<MainViewModel>();

        [Theory]
        [InlineData("127.0.0.300", "Each part of an IP address must be between 0 and 255")]
        [InlineData("127.0.0.9-127.0.0.1", "The first address of a range must not be greater than the last")]
        [InlineData("10.0.0.0/8", "The network prefix of a CIDR block must be between /16 and /32")]
        [InlineData("bad_name!", "\"bad_name!\" is not an IP address, CIDR block, address range or endpoint name")]
        public void InvalidAddressIsRefusedWithItsReason(string address, string message)
        {
            _viewModel.NetworkAddress = address;
            _viewModel.AddNetworkAddressCommand.Execute(null);

            Assert.Equal(message, _viewModel.ErrorMessage);
            Assert.Empty(_viewModel.NetworkAddresses);
        }

        [Fact]
        public void AddressIsAddedOnceAndARepeatIsRefused()
        {
            _viewModel.NetworkAddress = "Localhost";
            _viewModel.AddNetworkAddressCommand.Execute(null);
            _viewModel.NetworkAddress = "localhost";
            _viewModel.AddNetworkAddressCommand.Execute(null);

            Assert.Single(_viewModel.NetworkAddresses);
            Assert.Equal("Please add unique network addresses that are not in the list", _viewModel.ErrorMessage);
            Assert.True(_viewModel.HasNetworkAddress);
        }

        [Fact]
        public void DeployNeedsBothCredentialsOrTheCurrentDomain()
        {
            Assert.False(_viewModel.DeployCommand.CanExecute(null));
            _viewModel.Login = "admin";
            Assert.False(_viewModel.DeployCommand.CanExecute(null));
            _viewModel.Password = "secret";
            Assert.True(_viewModel.DeployCommand.CanExecute(null));

            _viewModel.Password = null;
            _viewModel.UseCurrentDomainForDeploy = true;
            Assert.True(_viewModel.DeployCommand.CanExecute(null));
            Assert.Null(_viewModel.Login);
        }
    }
}
