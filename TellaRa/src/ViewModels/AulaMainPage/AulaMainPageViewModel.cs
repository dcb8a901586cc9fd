using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.CustomViews.OptionListBottomSheet;
using TellaRa.Enums.App;
using TellaRa.Models;
using TellaRa.ViewModels.ProfilesMenu;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using TellaRa.Services.Singleton;
using I18NPortable;
using TellaRa.ViewModels.Settings;
using TellaRa.Utils;
using TellaRa.Models.ProfileModels;

namespace TellaRa.ViewModels.AulaMainPage
{
    public class AulaMainPageViewModel
    {
        private readonly bool _isTablet;

        public static string AccessGlobalSearchButtonLabel
        {
            get => "ACCESS_GLOBAL_SEARCH_BUTTON".Translate();
        }

        public static string AccessGoToProfileGroupButtonLabel
        {
            get => "ACCESS_GROUP_PROFILE".Translate();
        }

        public static string AccessNotificationsCountLabel
        {
            get => "ACCESS_NOTIFICATIONS".Translate();
        }

        public static string AccessNotificationCountLabel
        {
            get => "ACCESS_NOTIFICATION".Translate();
        }
        
        public static string MenuText
        {
            get => "MENU".Translate();
        }

        public static string LONG_PRESS_TO_GO_TO_EDIT_SHORTCUTS_TEXT
        {
            get => "LONG_PRESS_TO_NAVIGATE_TO_EDIT_SHORTCUTS_IN_BOTTOM_MENU_PAGE_TEXT".Translate();
        }

        public static string EDIT_SHORTCUTS_TEXT
        {
            get => "APP_SETTINGS_OVERVIEW_EDIT_SHORTCUTS_LABEL".Translate();
        }

        public static string AccessGlobalFilteringMoreEntities
        {
            get
            {
                // A count below 2, or none, leaves the number out, so the label names no count for
                // a single child.
                var moreEntities = RelationsNumber is null or < 2
                    ? string.Empty
                    : RelationsNumber.ToString();

                return $"{"ACCESS_GLOBAL_FILTERING".Translate()} {moreEntities} {"ACCESS_CHILDREN".Translate()}";
            }
        }

        public ProfileBarViewModel ProfileBarViewModel { get; } = new();

        public AulaMainPageViewModel()
        {
            _isTablet = ServiceLocator.Current
                .GetInstance<IDeviceInfo>()
                .Idiom == Idiom.Tablet;
        }
        public static List<AbstractMainPageBottomBarData> BottomBarItemsData = new();
        public static List<AbstractMainPageBottomBarData> OriginalBottomBarItemsData = new();
        /// <summary>
        /// Tablets get five bottom-bar slots and phones four; NumberOfMainModule exposes the same
        /// limit.
        /// </summary>
        private int MaximumBottomItems => _isTablet ? 5 : 4;
        public int NumberOfMainModule => MaximumBottomItems;

        public static int? RelationsNumber { get; set; } = null;

        /// <summary>
        /// Reads the data stored in the secure storage that is called {EditShortcutsViewModel.ServiceName}, and orders the original bottom data depending
        /// on the user preferences.
        /// Widgets/external connections/menu items created after the first login should not be shown on the original bottom bar by default if one has previously saved the
        /// bottom bar order. This is fixed by checking if there are any missing items that were present in the originalBottomData, and adding those items to the end of the bottom bar data
        /// 
        /// A limitation to this is if previously saved bottom bar order is saved with a length smaller than originalBottomData and a user deletes one of the items. 
        /// In that case the length of the list is the same and deleted bottom bar items are not added to the end of the list.
        /// onImageSet invoked to update the images in the bottom bar
        /// </summary>
        public List<T> ReadBottomTabData<T>(List<T> originalData, Action<List<T>> onImageSet = null) where T : AbstractMainPageBottomBarData
        {
            // Falls back to the old storage key when nothing is stored under the current one. The
            // result is then saved under the current key only.
            var savedData = SecureStorageHelper.FindValueForKey<List<T>>(EditShortcutsViewModel.ServiceName)
                            ?? SecureStorageHelper.FindValueForKey<List<T>>(EditShortcutsViewModel.OldServiceName);
            
            if (savedData == null || !savedData.Any())
            {
                return originalData;
            }

            // Only saved items that still exist in originalData are kept. A deleted widget or menu
            // item therefore drops out of the user's order.
            var finalBottomTabData = GetOrderedBottomTabData(originalData, savedData);

            if (!finalBottomTabData.Any())
            {
                return originalData;
            }

            if (!HasAllPositionsFilledCorrectly(finalBottomTabData))
            {
                ReorderBottomTabData(finalBottomTabData);
            }

            // New items are appended after the saved ones so that the user's order stays first.
            var missingBottomBarItems = GetMissingBottomTabData(originalData, finalBottomTabData);

            finalBottomTabData.AddRange(missingBottomBarItems);
            
            // Trims to the original count. The missing items make up the difference, so the list
            // should never be shorter than originalData here.
            finalBottomTabData = finalBottomTabData.GetRange(0, originalData.Count);

            if(onImageSet != null)
            {
                onImageSet(finalBottomTabData);
            }

            // Rewrites storage on every read, so positions repaired above persist.
            ClearSavedBottomDataAndSaveNewOrder(finalBottomTabData);
                
            return finalBottomTabData;
        }

        private List<T> GetOrderedBottomTabData<T>(List<T> originalData, List<T> savedData) where T : AbstractMainPageBottomBarData
        {
            var finalBottomTabData = new List<T>();
            savedData.ForEach(item =>
            {
                // Widget items are matched by their widget configuration Id and all other items by
                // Id, because widget entries are identified by their configuration.
                if (item.WidgetConfigurationDto != null)
                {
                    if (originalData
                        .Where(originalItem => originalItem?.WidgetConfigurationDto?.Id != null)
                        .Select(originalItem => originalItem.WidgetConfigurationDto?.Id).Contains(item.WidgetConfigurationDto.Id))
                    {
                        finalBottomTabData.Add(item);
                    }
                }
                else
                {
                    if (originalData.Select(originalItem => originalItem.Id).Contains(item.Id))
                    {
                        finalBottomTabData.Add(item);
                    }
                }
            });
            // Orders by the stored Position, which the next steps in ReadBottomTabData check for
            // gaps.
            finalBottomTabData = finalBottomTabData.OrderBy(item => item.Position).ToList();
            return finalBottomTabData;
        }
        
        private void ClearSavedBottomDataAndSaveNewOrder<T>(List<T> finalBottomTabData) where T : AbstractMainPageBottomBarData
        {
            SecureStorageHelper.Delete(EditShortcutsViewModel.ServiceName);
            SecureStorageHelper.Save(finalBottomTabData, EditShortcutsViewModel.ServiceName);
        }

        private List<T> GetMissingBottomTabData<T>(List<T> originalData, List<T> finalBottomTabData) where T : AbstractMainPageBottomBarData
        {
            // Items are compared by Id only, so a changed title or image on an existing item does
            // not count as missing.
            List<T> missingBottomBarItems = originalData.Except(finalBottomTabData, Compare.By<T, string>(data => data.Id)).ToList();
            // Example: with four kept items (positions 0 to 3), the first missing item gets
            // position 3 and the next gets 4. The first new item shares the last kept position.
            for (var i = 0; i < missingBottomBarItems.Count; i++)
            {
                missingBottomBarItems[i].Position = finalBottomTabData.Count - 1 + i;
            }

            return missingBottomBarItems;
        }
        
        private void ReorderBottomTabData<T>(List<T> finalBottomTabData) where T: AbstractMainPageBottomBarData
        {
            // Each position becomes the previous one plus one wherever the step is not exactly 1.
            // For example, 0,2,2,5 becomes 0,1,2,3.
            for (var i = 1; i < finalBottomTabData.Count; i++)
            {
                if (finalBottomTabData[i].Position - finalBottomTabData[i - 1].Position != 1)
                {
                    finalBottomTabData[i].Position = finalBottomTabData[i - 1].Position + 1;
                }
            }
        }

        private bool HasAllPositionsFilledCorrectly<T>(List<T> finalBottomTabData) where T : AbstractMainPageBottomBarData
        {
            // Forces the first position to 0 as a side effect, so later positions are counted from
            // 0. This throws on an empty list; ReadBottomTabData only reaches it when at least one
            // saved item is still in the original data.
            finalBottomTabData[0].Position = 0;
            return finalBottomTabData.Zip(finalBottomTabData.Skip(1), (a, b) => a.Position + 1 == b.Position).All(x => x);
        }

        public List<StaticOptionItem<BottomBarLongPressOption>> BottomBarLongPressOptions
        {
            get => new()
            {
                new(BottomBarLongPressOption.EditShortcuts, EDIT_SHORTCUTS_TEXT)
            };
        }
    }
}
