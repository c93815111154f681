/*
 * A WPF view base that loads a language resource dictionary into its own merged dictionaries and
 * binds its DataContext to the view model once loaded. It also exposes a ribbon content dependency
 * property and forwards back-to-main requests to a BaseViewModel.
 */
using AppService.VVM.Interface;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using WhatsApp.ViewModels;

namespace WhatsApp.Views
{
	public class BaseView : AppService.VVM.BaseView, IBackToMain, IRibbonContent
	{
		private ResourceDictionary _currentRd;

		public BaseView()
		{
			// Removing the handler before adding it keeps exactly one Loaded subscription.
			base.Loaded -= new RoutedEventHandler(this.BaseView_Loaded);
			base.Loaded += new RoutedEventHandler(this.BaseView_Loaded);
		}

		public override void OnClosing(ref bool isCancel)
		{
			base.OnClosing(ref isCancel);
		}

		public virtual void OnLanguageChanged(string languageName)
		{
			Collection<ResourceDictionary> mergedDictionaries = this.Resources.MergedDictionaries;
			string text = "/UltData_Android;component/Languages/{0}.xaml";
			// Example: languageName "fr" gives "/UltData_Android;component/Languages/fr.xaml".
			text = string.Format(text, languageName);
			// Reusing the first merged dictionary whose source path contains "Languages" means
			// that repeated calls replace the language dictionary instead of stacking new ones.
			this._currentRd = mergedDictionaries.FirstOrDefault((ResourceDictionary p) => p.Source.OriginalString.Contains("Languages"));
			if (this._currentRd == null)
			{
				this._currentRd = new ResourceDictionary
				{
					Source = new Uri(text, UriKind.RelativeOrAbsolute)
				};
				mergedDictionaries.Add(this._currentRd);
				return;
			}
			// Wrapping the Source change in BeginInit/EndInit makes the existing dictionary reload
			// its contents from the new URI in one step.
			this._currentRd.BeginInit();
			this._currentRd.Source = new Uri(text, UriKind.RelativeOrAbsolute);
			this._currentRd.EndInit();
		}

		private void BaseView_Loaded(object sender, RoutedEventArgs e)
		{
			// Bindings in the view see the view model only from Loaded onward, not during
			// construction.
			base.DataContext = base.ViewModel;
		}

		public static readonly DependencyProperty RibbonContentPropertyProperty = DependencyProperty.Register("RibbonContentProperty", typeof(System.Windows.Controls.ContentControl), typeof(BaseView), new PropertyMetadata(null));

		public System.Windows.Controls.ContentControl RibbonContentProperty
		{
			get
			{
				return (System.Windows.Controls.ContentControl)base.GetValue(BaseView.RibbonContentPropertyProperty);
			}
			set
			{
				base.SetValue(BaseView.RibbonContentPropertyProperty, value);
			}
		}

		public bool ShowRibbonContent { get; set; }

		public void OnBackToMain(ref bool isCancel)
		{
			BaseViewModel baseViewModel = base.ViewModel as BaseViewModel;
			if (baseViewModel != null)
			{
				// isCancel is passed by reference so the view model can set it. If the view model
				// is not a BaseViewModel, the flag is left as the caller passed it.
				baseViewModel.OnBackToMain(ref isCancel);
			}
		}
	}
}
