/*
 * Holds the photo paths of one chicken-sold record, lets the user add a photo with the camera, and
 * lets the user remove the selected one when editing is allowed. The paths are kept only in this
 * local collection. Every change is also announced through MessagingCenter: "PhotoCaptured"
 * carries the captured MediaFile and "PhotoRemoved" carries the removed path. Another view model
 * can subscribe to these messages and keep its own record in step. When CanEditImage is false,
 * both commands return without doing anything.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Plugin.Media.Abstractions;
using PoutryApps.Builders;
using PoutryApps.Services.General;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenSoldImageViewModel : BaseViewModel
    {
        private readonly IPhotoService _photoService;

        /// <summary>
        /// Each entry is the string path of an image; the selected one must be an element of this
        /// collection for removal to work.
        /// </summary>
        private ObservableCollection<string> imageSources;
        private string selectedImage;
        private bool canEditImage;

        public ObservableCollection<string> ImageSources
        {
            get => imageSources;
            set
            {
                imageSources = value;
                OnPropertyChanged(nameof(ImageSources));
            }
        }
        public string SelectedImage
        {
            get => selectedImage;
            set
            {
                selectedImage = value;
                OnPropertyChanged(nameof(SelectedImage));
            }
        }
        public bool CanEditImage
        {
            get => canEditImage;
            set
            {
                canEditImage = value;
                OnPropertyChanged(nameof(CanEditImage));
            }
        }
        public ICommand TakePhotoCommand => new Command(OnTakePhoto);
        public ICommand DeleteImageCommand => new Command(OnDeletePhoto);

        /// <summary>
        /// The incoming list is copied into a new ObservableCollection, so adding or removing here
        /// does not change the caller's list; a null or empty list gives an empty collection and no
        /// selection.
        /// </summary>
        public ChickenSoldImageViewModel(Page page, List<string> images, bool canEditImage) : base(page)
        {
            _photoService = AppContainer.Resolve<IPhotoService>();
            if (images != null && images.Count > 0)
            {
                ImageSources = new ObservableCollection<string>(images);
                // The first image is preselected so a delete can act without the user picking one.
                if (ImageSources.Count > 0) SelectedImage = ImageSources[0];
            }
            else
            {
                ImageSources = new ObservableCollection<string>();
            }
            CanEditImage = canEditImage;
        }
        
        private async void OnTakePhoto()
        {
            try
            {
                if (CanEditImage)
                {
                    // A null result adds nothing and sends no message.
                    MediaFile photoPath = await _photoService.TakePhotoAsync(70, 40);
                    if (photoPath != null)
                    {
                        ImageSources.Add(photoPath.Path);
                        // Subscribers receive the MediaFile itself, not only the path added to the
                        // collection.
                        MessagingCenter.Send(this, "PhotoCaptured", photoPath);
                    }
                }
            }
            catch (System.Exception exc)
            {
                await _exceptionHandlerService.HandleException(exc);
            }
        }
        private async void OnDeletePhoto()
        {
            try
            {
                // Both editing permission and a current selection are required before the
                // confirmation dialog is shown.
                if (CanEditImage && SelectedImage != null)
                {
                    bool answer = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteImageConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));
                    if (answer)
                    {
                        // The message is sent before the local removal, and it carries the path of
                        // the image being removed.
                        MessagingCenter.Send(this, "PhotoRemoved", SelectedImage);
                        // When only one image remains, the collection is cleared and the method
                        // returns, instead of removing it by value.
                        if (ImageSources.Count == 1)
                        {
                            ImageSources.Clear();
                            return;
                        }
                        ImageSources.Remove(SelectedImage);
                    }
                }
            }
            catch (System.Exception exc)
            {
                await _exceptionHandlerService.HandleException(exc);
            }
        }
    }
}
