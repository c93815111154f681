using DeleteDataRecover.Helper;
using DeleteDataRecover.ViewModels;
using Xunit;

namespace Tests.DeleteData
{
    public class SelectionTests
    {
        [Fact]
        public void CheckListKeepsEachDataTypeOnceUntilCleared()
        {
            // CheckListHelper is static. Clearing first keeps entries left by other tests out of
            // the counts.
            CheckListHelper.Clear();
            CheckListHelper.AddDataType(RecoverDeviceDataType.Message);
            CheckListHelper.AddDataType(RecoverDeviceDataType.MessageAttactment);
            // The repeated Message is dropped, and the list keeps the order of first adding.
            CheckListHelper.AddDataType(RecoverDeviceDataType.Message);

            Assert.Equal(2, CheckListHelper.Count());
            Assert.Equal(new System.Collections.Generic.List<RecoverDeviceDataType> { RecoverDeviceDataType.Message, RecoverDeviceDataType.MessageAttactment }, CheckListHelper.RecoverDeviceDataTypeList());
            Assert.False(CheckListHelper.Contains(RecoverDeviceDataType.Photo));

            CheckListHelper.Clear();
            Assert.Equal(0, CheckListHelper.Count());
        }

        [Fact]
        public void AllBoxFollowsTheKindsAndStartNeedsOneKind()
        {
            var vm = new SelectDataStartViewModel();
            vm.IsPictureCheck = false;
            // Unticking pictures makes the all box null (mixed). Start stays on while other kinds
            // remain ticked.
            vm.OneModelClickCommand.Execute(null);
            Assert.Null(vm.IsAllModelCheck);
            Assert.True(vm.IsEnterStart);

            vm.IsAllModelCheck = false;
            vm.AllModelClickCommand.Execute(null);
            Assert.False(vm.IsContactsCheck);
            Assert.False(vm.IsEnterStart);

            // Ticking a single kind again is enough to turn start back on.
            vm.IsFileCheck = true;
            vm.OneModelClickCommand.Execute(null);
            Assert.Null(vm.IsAllModelCheck);
            Assert.True(vm.IsEnterStart);
        }
    }
}
