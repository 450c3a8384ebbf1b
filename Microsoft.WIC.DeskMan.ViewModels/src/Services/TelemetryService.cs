/*
 * Sends page show and unshow events to Application Insights, each carrying a snapshot of the
 * user's shortcut and desk-sorting settings. RegisterPage attaches TrackShow and TrackUnshow to a
 * page's Loaded and Unloaded events. Both handlers build their properties through
 * _getTelemetryData, which first looks up the models it reads from the Ioc container.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.ApplicationInsights;
using Microsoft.UI.Xaml;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.WIC.DeskMan.Common.Extensions;
using Microsoft.WIC.DeskMan.VirtualDesktop.ViewModels;
using Microsoft.WIC.DeskMan.ViewModels.Interfaces;
using Microsoft.WIC.DeskMan.ViewModels.Models;
using Microsoft.WIC.DeskMan.ViewModels.ViewModels.DeskSorter;

namespace Microsoft.WIC.DeskMan.ViewModels.Services
{
    public class TelemetryService
    {
        /// <summary>
        /// Looked up once in the constructor, whereas the three fields below are filled by
        /// _initModel when the first event is tracked.
        /// </summary>
        private TelemetryClient _telemetryClient;
        private Model _model;
        private VirtualDesktopViewModel _virtualDesktopViewModel;
        private RuleViewModel _ruleViewModel;

        public TelemetryService()
        {
            _telemetryClient = Ioc.Default.GetService<TelemetryClient>();
        }

        /// <summary>
        /// The sender must be an ISessionPage, which holds for handlers attached by RegisterPage;
        /// any other sender makes the cast throw InvalidCastException.
        /// </summary>
        public void TrackShow(object sender, RoutedEventArgs e)
        {
            var page = (ISessionPage)sender;
            var telemetryData = _getTelemetryData(page.PageName, page.Session);

            _telemetryClient.TrackEvent("DeskMan_Show", telemetryData);
        }

        /// <summary>
        /// Builds the same properties as TrackShow, so the two events differ only in their event
        /// name.
        /// </summary>
        public void TrackUnshow(object sender, RoutedEventArgs e)
        {
            var page = (ISessionPage)sender;
            var telemetryData = _getTelemetryData(page.PageName, page.Session);

            _telemetryClient.TrackEvent("DeskMan_Unshow", telemetryData);
        }

        /// <summary>
        /// Adding the same handler twice is allowed in C#, so registering a page twice makes each
        /// load or unload tracked twice until UnRegisterPage is called as many times.
        /// </summary>
        public void RegisterPage(ISessionPage page)
        {
            page.Loaded += TrackShow;
            page.Unloaded += TrackUnshow;
        }

        public void UnRegisterPage(ISessionPage page)
        {
            page.Loaded -= TrackShow;
            page.Unloaded -= TrackUnshow;
        }

        /// <summary>
        /// Each field is looked up only while it is still null, so later calls cost nothing. The
        /// virtual desktop view model is fetched only while the feature is enabled; the check
        /// repeats on every call, so it is fetched on a later event if the feature becomes enabled.
        /// </summary>
        private void _initModel()
        {
            if(_model == null)
            {
                _model = Ioc.Default.GetService<Model>();
            }
            if(_ruleViewModel == null)
            {
                _ruleViewModel = Ioc.Default.GetService<RuleViewModel>();
            }
            if (CommonExtensions.IsVirtualDesktopEnabled() && _virtualDesktopViewModel == null)
            {
                _virtualDesktopViewModel = Ioc.Default.GetService<VirtualDesktopViewModel>();
            }
        }

        /// <summary>
        /// Booleans are sent as "1" or "0" and shortcuts as a comma-joined list, so two shortcuts
        /// Ctrl+1 and Ctrl+2 give "Ctrl+1,Ctrl+2". TrackShow and TrackUnshow pass no action or
        /// element, so those two properties are null. desktops_number is null whenever the virtual
        /// desktop view model was not looked up. sort_rule_type is "1" for file-type rules and "0"
        /// otherwise.
        /// </summary>
        private Dictionary<string, string> _getTelemetryData(string page, Guid? session, string action = null, string element = null)
        {
            _initModel();

            Dictionary<string, string> telemetryData = new Dictionary<string, string>()
            {
                ["page"] = page,
                ["session"] = session?.ToString(),
                ["element"] = element,
                ["action"] = action,
                ["shortcuts"] = string.Join(',', _model.CustomizeShortcutsModel.ShortcutsList.Select(item => item.Shortcut)),
                ["desktops_number"] = _virtualDesktopViewModel?.Desktops?.Count().ToString(),
                ["custom_sorting"] = _model.DeskSorterModel.UseCustomizeProfile ? "1" : "0",
                ["default_effect"] = _model.DeskSorterModel.SelectedProfileId,
                ["automatic_sorting"] = _model.DeskSorterModel.AutoSortOption ? "1" : "0",
                ["new_sorting_rules"] = _model.DeskSorterModel.AutoSortNewItemOption ? "1" : "0",
                ["sort_rule_type"] = _ruleViewModel.SortByFileType ? "1" : "0"
            };

            return telemetryData;
        }
    }
}
