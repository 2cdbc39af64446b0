/*
 * Wraps an image model for display in an MDI child window. It exposes the model's preview, name
 * and URI with change notification, and resizes the window when the zoom percentage changes.
 * ConfigureMdiChildImageModel builds the Image content, computes a 240-wide starting size that
 * keeps the pixel aspect ratio, and fills ListZoom with percentage labels. It then calls
 * SetHeightWidth100Percent, which stores that size as the 100% reference. ZoomCoef and CanDoZoom
 * both scale the reference by the percentage and compare the result with the window's minimum
 * size, and do nothing useful until MdiChild is set.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using WeldaTix.Model.Images;

namespace WeldaTix.ViewModel.Releve.ImagesViewModel
{
    internal class ImageModelViewModel : MdiChildViewModel
    {
        #region attributs

        ImageModel imageModel;
        private MainViewModel mainViewModel;

        /// <summary>
        /// Content size at 100% zoom, set by SetHeightWidth100Percent; every zoom size is this
        /// value times zoomCoef / 100.
        /// </summary>
        protected double height100PerDisplay;
        protected double width100PerDisplay;
        /// <summary>
        /// CanDoZoom checks only the maximum; the minimum serves as the first entry of ListZoom.
        /// </summary>
        private double zoomCoefMax = 300.0;
        private double zoomCoefMin = 50.0;
        protected double zoomCoef;

        #endregion

        #region proprietes

        public ImageModel ImageModel 
        {
            get { return imageModel; }
        }

        public MainViewModel MainViewModel
        {
            get { return mainViewModel; }
        }

        public BitmapSource ApercuImage
        {
            get
            {
                return imageModel.ApercuImage;
            }
            set
            {
                imageModel.ApercuImage = value;
                OnPropertyChanged("ApercuImage");
            }
        }

        public string NomImage
        {
            get
            {
                return imageModel.NomImage;
            }
            set
            {
                imageModel.NomImage = value;
                OnPropertyChanged("NomImage");
            }
        }

        public Uri Uri
        {
            get
            {
                return imageModel.Uri;
            }
            set
            {
                imageModel.Uri = value;
                OnPropertyChanged("Uri");
            }
        }

        public bool IsImageIR
        {
            get { return imageModel.IsImageIR; }
        }


        public static string[] Extensions
        {
            get { return ImageModel.Extensions; }
        }

        public double Height100PerDisplay
        {
            get { return height100PerDisplay; }
        }

        public double Width100PerDisplay
        {
            get { return width100PerDisplay; }
        }

        public virtual double ZoomCoef
        {
            get
            {
                return zoomCoef;
            }

            set
            {
                // With no MdiChild or a value of zero or less, zoomCoef keeps its old value, but
                // the change notification below is still raised.
                if (MdiChild != null && value > 0.0)
                {
                    zoomCoef = value;
                    // Example: zoom 150 with a 180 × 240 reference gives 270 × 360.
                    double newHeight = zoomCoef * height100PerDisplay / 100.0;
                    double newWidth = zoomCoef * width100PerDisplay / 100.0;

                    //La taille de l'image peut dépasser que la fenêtre peut afficher il faut alors ajuster le zoom pour ceci
                    //Appelle de SystemParameters.CaptionHeight pour prendre en compte la barre de titre de la fenetre MdiChild.
                    if (MdiChild.MinHeight < newHeight && MdiChild.MinWidth < newWidth)
                    {
                        // The caption height is added to the height only, so the image area itself
                        // keeps the scaled size.
                        MdiChild.Height = newHeight + SystemParameters.CaptionHeight;
                        MdiChild.Width = newWidth;
                    }
                    else 
                    {
                        // Reached when either dimension is not above the minimum. zoomCoef is then
                        // recomputed from the height ratio alone, e.g. MinHeight 80 over a
                        // reference height of 180 gives about 44.4.
                        MdiChild.Height = MdiChild.MinHeight + SystemParameters.CaptionHeight;
                        MdiChild.Width = MdiChild.MinWidth;
                        zoomCoef = MdiChild.MinHeight / height100PerDisplay  * 100.0;
                    }
                }

                OnPropertyChanged("ZoomCoef");
            }
        }

        public double ZoomCoefMax 
        {
            get { return zoomCoefMax; }
            set { zoomCoefMax = value; }
        }

        public double ZoomCoefMin
        {
            get { return zoomCoefMin; }
            set { zoomCoefMin = value; }
        }

        private ObservableCollection<ZoomString> listZoom;

        public ObservableCollection<ZoomString> ListZoom
        {
            get { return listZoom; }
            set
            {
                listZoom = value;
                OnPropertyChanged("ListZoom");
            }
        }
        #endregion

        #region constructeur

        public ImageModelViewModel(ImageModel image,MainViewModel mainVM)
        {
            imageModel = image;
            mainViewModel = mainVM;
            // Assigned through the property so bindings receive a ListZoom notification.
            ListZoom = new ObservableCollection<ZoomString>();
        }

        #endregion

        #region methodes

        public virtual void SetHeightWidth100Percent(double height, double width) 
        {
            height100PerDisplay = height;
            width100PerDisplay = width;
            // The field is set directly so it reads 100 even when the setter below skips its
            // update because MdiChild is null.
            zoomCoef = 100.0;
            ZoomCoef = 100.0;
        }

        public virtual bool CanDoZoom(double zoom)
        {
            if (MdiChild != null)
            {
                // Only the upper bound is enforced here; ZoomCoefMin is not consulted.
                if (zoom > ZoomCoefMax)
                {
                    return false;
                }
                double newHeight = zoom * height100PerDisplay / 100.0;
                double newWidth = zoom * width100PerDisplay / 100.0;

                // Uses the same strict comparison as the ZoomCoef setter, so any zoom the setter
                // would clamp to the minimum size returns false.
                if (MdiChild.MinHeight < newHeight && MdiChild.MinWidth < newWidth)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public static void ConfigureMdiChildImageModel(ref UIElement contenuMdiChild, ImageModelViewModel imageModelVM, out double heightMdiChild, out double widthMdiChild, out double minheightMdiChild, out double minwidthMdiChild)
        {
            Image image = new System.Windows.Controls.Image();
            // Fill stretches the image to the window, which stays undistorted because the window
            // keeps the image's proportions.
            image.Stretch = Stretch.Fill;
            image.Source = imageModelVM.ApercuImage;
            double _widthMdiChild = 240.0;

            contenuMdiChild = image;
            minheightMdiChild = 80.0;
            minwidthMdiChild = 80.0;
            widthMdiChild = _widthMdiChild;
            // Example: a 640 × 480 preview gives 240 / 640 × 480 = 180.
            heightMdiChild = _widthMdiChild / imageModelVM.ApercuImage.PixelWidth * imageModelVM.ApercuImage.PixelHeight; //On conserve les proportions
            imageModelVM.ZoomCoefMax = 300.0;
            imageModelVM.ZoomCoefMin = 50.0;

            double pas = 25.0;
            // (300 − 50) / 25 = 10 entries, running from 50% to 275%; the loop stops before 300%.
            int nbListElements = (int)((imageModelVM.ZoomCoefMax - imageModelVM.ZoomCoefMin) / pas);

            for(int i = 0; i < nbListElements; i++) 
            {
                int pourcentage = (int)(imageModelVM.ZoomCoefMin + i * pas);
                ZoomString zoomString = new ZoomString
                {
                    zoomString = pourcentage.ToString() + "%"
                };
                imageModelVM.ListZoom.Add(zoomString);
            }

            // Runs last, after the output sizes are known, so the 100% reference equals the
            // initial window size.
            imageModelVM.SetHeightWidth100Percent(heightMdiChild, widthMdiChild);
        }
        #endregion
    }
}
