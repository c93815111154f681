using BusinessDataRecovery.ViewModels;
using Xunit;

namespace Tests.Business
{
    public class BusinessStartTests
    {
        [Fact]
        public void ChoosingTypesKeepsTheAllBoxAndTheStartButtonInStep()
        {
            var vm = new BusinessStartViewModel();

            vm.IsVideoCheck = false;
            // Unticking one kind leaves the all box mixed (null). Start stays on while other kinds
            // are ticked.
            vm.OneModelClickCommand.Execute(null);
            Assert.Null(vm.IsAllModelCheck);
            Assert.True(vm.IsEnterStart);

            vm.IsAllModelCheck = false;
            // Running the all command with the box cleared must untick every kind and turn start
            // off.
            vm.AllModelClickCommand.Execute(null);
            Assert.False(vm.IsPictureCheck || vm.IsVideoCheck || vm.IsAudioCheck || vm.IsFileCheck);
            Assert.False(vm.IsEnterStart);

            vm.IsAudioCheck = true;
            vm.OneModelClickCommand.Execute(null);
            Assert.Null(vm.IsAllModelCheck);
            Assert.True(vm.IsEnterStart);
        }
    }
}
