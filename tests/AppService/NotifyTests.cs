using System.Collections.Generic;
using AppService.Component;
using AppService.Core;
using AppService.VVM;
using Xunit;

namespace Tests.AppService
{
    public class NotifyTests
    {
        private class Item : PropertyChangedBase
        {
            public string Title { get; set; }
        }

        [Fact]
        public void NotifyDataNotifiesEverySetEvenOfTheSameValue()
        {
            var data = new NotifyData<bool>(false);
            var changed = new List<string>();
            data.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            data.Value = true;
            // Setting the same value again must still raise PropertyChanged, so two notices are
            // expected.
            data.Value = data.Value;

            Assert.Equal(new[] { "Value", "Value" }, changed);
        }

        [Fact]
        public void ExpressionFormNamesTheProperty()
        {
            var item = new Item();
            string name = null;
            item.PropertyChanged += (s, e) => name = e.PropertyName;

            // The name comes from the member in the lambda, not from a string.
            item.NotifyOfPropertyChange(() => item.Title);

            Assert.Equal("Title", name);
        }

        [Fact]
        public void ViewModelIsNamedAfterTheView()
        {
            Assert.Equal("AndroidConnection.ViewModels.UnConnectedViewModel", NavigationHelper.GetViewModelName("AndroidConnection.Views.UnConnectedView"));
        }

        [Fact]
        public void LanguageNameGivesItsSpecificCulture()
        {
            Assert.Equal("fr-FR", new LanguageItemInfo("fr").Culture.Name);
            // "zhtw" is not a culture name itself, yet it must give zh-TW.
            Assert.Equal("zh-TW", new LanguageItemInfo("zhtw").Culture.Name);
        }
    }
}
