/*
 * Keeps a name-sorted list of disinfectants for a page: it loads the list in the background at
 * construction and reloads it from the server on refresh. Taps open a detail page on a copy of the
 * chosen item, and the add button opens a create page. Those pages report back through
 * MessagingCenter messages, which this view model applies to its list by position or, if no list
 * exists yet, by reloading it.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
	public class DisinfectantListViewModel : BaseViewModel
	{
		private readonly IDisinfectantService _disinfectantService;
		private ObservableCollection<DisinfectantModel> _disinfectantList;
		private DisinfectantModel _selectedDisinfectant;

		public DisinfectantListViewModel(Page page) : base(page)
		{
			// Subscriptions take effect at once, so messages sent before the first load finishes
			// reach the handlers while the list is still null.
			_disinfectantService = AppContainer.Resolve<IDisinfectantService>();

			MessagingCenter.Subscribe<DisinfectantCreateViewModel, DisinfectantModel>(this, "DisinfectantAdded", (disinfectantViewModel, disinfectantModel) => {
				OnDisinfectantAdded(disinfectantModel);
			});

			MessagingCenter.Subscribe<DisinfectantDetailViewModel, DisinfectantModel>(this, "DisinfectantEdited", (disinfectantViewModel, disinfectantModel) => {
				OnDisinfectantEdited(disinfectantViewModel, disinfectantModel);
			});

			MessagingCenter.Subscribe<DisinfectantDetailViewModel, DisinfectantModel>(this, "DisinfectantDeleted", (disinfectantViewModel, disinfectantModel) => {
				OnDisinfectantDeleted(disinfectantViewModel, disinfectantModel);
			});

			// Runs on a thread-pool thread, so the constructor returns before the list is loaded.
			Task.Run(async () => await OnStartup());
		}

		public ObservableCollection<DisinfectantModel> DisinfectantList
		{
			get { return _disinfectantList; }
			set
			{
				_disinfectantList = value;
				OnPropertyChanged(nameof(DisinfectantList));
			}
		}

		public ICommand AddCommand
		{
			get
			{
				// Each read builds a new Command instance.
				return new Command(OnAddCommand);
			}
		}

		public ICommand RefreshCommand
		{
			get
			{
				return new Command(OnRefresh);
			}
		}

		public DisinfectantModel SelectedDisinfectant
		{
			get { return _selectedDisinfectant; }
			set
			{
				_selectedDisinfectant = value;
				OnPropertyChanged(nameof(SelectedDisinfectant));
				if (value != null)
				{
					OnItemSelected();
				}
			}
		}

		private async void OnAddCommand()
		{
			// Adding is ignored while a refresh is running.
			if (IsBusy) return;

			var vm = new DisinfectantCreateView();
			await _navigationService.NavigateToAsync(Page, vm);
		}

		private void OnDisinfectantAdded(DisinfectantModel disinfectantModel)
		{
			if (DisinfectantList == null)
			{
				OnRefresh();
				return;
			}
			// Adds the item, then replaces the collection with a copy sorted by name, so stored
			// positions follow the on-screen order.
			DisinfectantList.Add(disinfectantModel);
			DisinfectantList = new ObservableCollection<DisinfectantModel>(DisinfectantList.OrderBy(c => c.DisinfectantName).ToList());
		}

		private void OnDisinfectantEdited(DisinfectantDetailViewModel disinfectantViewModel, DisinfectantModel disinfectantModel)
		{
			if (DisinfectantList == null)
			{
				OnRefresh();
				return;
			}
			// The position in Iterator must fall inside the current list; otherwise the edit is
			// dropped without a message.
			if (disinfectantViewModel.Iterator >= 0 && disinfectantViewModel.Iterator < DisinfectantList.Count)
			{
				// Replaces the item at the position held in Iterator, then re-sorts, since a
				// rename can change where it belongs.
				DisinfectantList[disinfectantViewModel.Iterator] = disinfectantModel;
				DisinfectantList = new ObservableCollection<DisinfectantModel>(DisinfectantList.OrderBy(c => c.DisinfectantName).ToList());
			}
		}

		private void OnDisinfectantDeleted(DisinfectantDetailViewModel disinfectantViewModel, DisinfectantModel disinfectantModel)
		{
			if (DisinfectantList == null)
			{
				OnRefresh();
				return;
			}
			if (disinfectantViewModel.Iterator >= 0 && disinfectantViewModel.Iterator < DisinfectantList.Count)
			{
				// Removing keeps the remaining items in order, so no re-sort is needed.
				DisinfectantList.RemoveAt(disinfectantViewModel.Iterator);
			}
		}

		private async Task OnStartup()
		{
			try
			{
				_dialogService.ShowLoading(_languageService.GetString("str_Loading"));
                if (_connectionService.IsConnected)
                {
                    // Startup uses GetDisinfectantsAsync, while refresh uses
                    // GetDisinfectantsFromServerAsync; with no connection the list stays null.
                    var list = await _disinfectantService.GetDisinfectantsAsync();
                    DisinfectantList = new ObservableCollection<DisinfectantModel>(list);
                }
			}
			catch (Exception ex)
			{
				await _exceptionHandlerService.HandleException(ex);
			}
			finally
			{
				IsBusy = false;
			}
		}

		private async void OnRefresh()
		{
			try
			{
				IsBusy = true;

				if (_connectionService.IsConnected)
				{
					var list = await _disinfectantService.GetDisinfectantsFromServerAsync();
					DisinfectantList = new ObservableCollection<DisinfectantModel>(list);
				}
			}
			catch (Exception ex)
			{
				await _exceptionHandlerService.HandleException(ex);
			}
			finally
			{
				IsBusy = false;
			}
		}

		private async void OnItemSelected()
		{
			if (SelectedDisinfectant != null)
			{
				// The position is taken before navigating so edit and delete messages can find the
				// row again.
				int index = DisinfectantList.IndexOf(SelectedDisinfectant);
				
				var page = new DisinfectantDetailView();
				// A clone is passed so changes on the detail page do not alter the shown item
				// until an edited message arrives.
				var vm = new DisinfectantDetailViewModel(page, SelectedDisinfectant.Clone(), index);
				page.BindingContext = vm;

				await _navigationService.NavigateToAsync(Page, page);

				// Clearing the selection lets the same row be tapped again; the setter skips
				// OnItemSelected for null, so this does not recurse.
				SelectedDisinfectant = null;
			}
		}
	}
}
