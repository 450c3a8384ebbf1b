using System;
using System.Linq;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.UI;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Imaging;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.ViewModels.Interfaces;
using Microsoft.WIC.DeskMan.ViewModels.Services;
using Microsoft.WIC.DeskMan.ViewModels.ViewModels.DeskSorter;
using Windows.Foundation;
using BoxRectangle = Microsoft.WIC.DeskMan.Common.Schema.Rectangle<float>;

namespace DeskMan.Views.Pages
{
    /// <summary>
    /// The desk-sorting page: the built-in layouts, the custom layout with its boxes drawn on a
    /// preview of its background, and the custom layout's rules.
    /// </summary>
    public sealed partial class CustomizeWallpaperNavigation : Page, ISessionPage
    {
        private const double PreviewWidth = 480;

        private const double PreviewHeight = 270;

        private Point? _dragStart;

        private BoxRectangle? _selection;

        public CustomizeWallpaperNavigation()
        {
            InitializeComponent();
            Ioc.Default.GetRequiredService<TelemetryService>().RegisterPage(this);

            CustomizeViewModel.Boxes.CollectionChanged += (s, e) => DrawBoxes();
            DrawBoxes();
        }

        public DefaultViewModel DefaultViewModel { get; } = Ioc.Default.GetRequiredService<DefaultViewModel>();

        public CustomizeViewModel CustomizeViewModel { get; } = Ioc.Default.GetRequiredService<CustomizeViewModel>();

        public RuleViewModel RuleViewModel { get; } = Ioc.Default.GetRequiredService<RuleViewModel>();

        public string PageName { get; set; } = nameof(CustomizeWallpaperNavigation);

        public Guid Session { get; set; } = Guid.NewGuid();

        public static ImageSource ToImage(string path)
        {
            return string.IsNullOrEmpty(path) ? null : new BitmapImage(new Uri(path));
        }

        public void SetOpacity(double value)
        {
            CustomizeViewModel.Opacity = (int)value;
        }

        /// <summary>
        /// Draws each box at its fractional rectangle on the preview, in the boxes' shared colour.
        /// </summary>
        private void DrawBoxes()
        {
            foreach (var border in previewCanvas.Children.OfType<Border>().ToList())
            {
                previewCanvas.Children.Remove(border);
            }

            foreach (var box in CustomizeViewModel.Boxes)
            {
                var rect = box.Rectangle;
                var label = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
                label.SetBinding(TextBlock.TextProperty, new Binding { Source = box, Path = new PropertyPath(nameof(BoxViewModel.Name)) });
                var border = new Border
                {
                    Width = (rect.BottomRight.X - rect.TopLeft.X) * PreviewWidth,
                    Height = (rect.BottomRight.Y - rect.TopLeft.Y) * PreviewHeight,
                    BorderBrush = new SolidColorBrush(Colors.DodgerBlue),
                    BorderThickness = new Thickness(1),
                    Child = label
                };
                border.SetBinding(Border.BackgroundProperty, new Binding { Source = CustomizeViewModel, Path = new PropertyPath(nameof(CustomizeViewModel.BoxColor)) });
                Canvas.SetLeft(border, rect.TopLeft.X * PreviewWidth);
                Canvas.SetTop(border, rect.TopLeft.Y * PreviewHeight);
                previewCanvas.Children.Insert(0, border);
            }
        }

        private void Preview_PointerPressed(object sender, PointerRoutedEventArgs e)
        {
            _dragStart = e.GetCurrentPoint(previewCanvas).Position;
            previewCanvas.CapturePointer(e.Pointer);
            UpdateSelection(_dragStart.Value);
        }

        private void Preview_PointerMoved(object sender, PointerRoutedEventArgs e)
        {
            if (_dragStart != null)
            {
                UpdateSelection(e.GetCurrentPoint(previewCanvas).Position);
            }
        }

        private void Preview_PointerReleased(object sender, PointerRoutedEventArgs e)
        {
            if (_dragStart != null)
            {
                UpdateSelection(e.GetCurrentPoint(previewCanvas).Position);
                _dragStart = null;
                previewCanvas.ReleasePointerCapture(e.Pointer);
            }
        }

        /// <summary>
        /// The rectangle between the drag's start and end, kept inside the preview, as fractions
        /// of its size.
        /// </summary>
        private void UpdateSelection(Point end)
        {
            var left = Math.Clamp(Math.Min(_dragStart.Value.X, end.X), 0, PreviewWidth);
            var top = Math.Clamp(Math.Min(_dragStart.Value.Y, end.Y), 0, PreviewHeight);
            var right = Math.Clamp(Math.Max(_dragStart.Value.X, end.X), 0, PreviewWidth);
            var bottom = Math.Clamp(Math.Max(_dragStart.Value.Y, end.Y), 0, PreviewHeight);

            Canvas.SetLeft(selectionRect, left);
            Canvas.SetTop(selectionRect, top);
            selectionRect.Width = right - left;
            selectionRect.Height = bottom - top;
            selectionRect.Visibility = Visibility.Visible;

            _selection = new BoxRectangle((float)(left / PreviewWidth), (float)(top / PreviewHeight), (float)(right / PreviewWidth), (float)(bottom / PreviewHeight));
        }

        private void AddBox_Click(object sender, RoutedEventArgs e)
        {
            // A box needs an area: a click without a drag selects none.
            if (_selection is not BoxRectangle rect || rect.BottomRight.X <= rect.TopLeft.X || rect.BottomRight.Y <= rect.TopLeft.Y)
            {
                return;
            }

            CustomizeViewModel.AddBox(new Box(newBoxName.Text, rect));
            newBoxName.Text = string.Empty;
            _selection = null;
            selectionRect.Visibility = Visibility.Collapsed;
        }

        private void DeleteBox_Click(object sender, RoutedEventArgs e)
        {
            CustomizeViewModel.DeleteBox(((BoxViewModel)((FrameworkElement)sender).DataContext).Id);
        }

        private void DeleteRule_Click(object sender, RoutedEventArgs e)
        {
            RuleViewModel.DeleteItem((RuleItemViewModel)((FrameworkElement)sender).DataContext);
        }
    }
}
