/*
 * Registers AutoMapper maps from global search result items to the view models that display them,
 * each copying the members whose names match.
 */
using TellaRa.Enums.Search;
using TellaRa.Models.Search;
using TellaRa.Models.Search.SearchResultItems.Messages;
using TellaRa.Models.SearchRecipients;
using TellaRa.ViewModels.GlobalSearch.Items;

namespace TellaRa.Mapper.Search;

public static class GlobalSearchMapper
{
    public static void CreateMap(AutoMapper.IMapperConfigurationExpression cfg)
    {
        CreateMapForSearchItems(cfg);
    }

    private static void CreateMapForSearchItems(AutoMapper.IMapperConfigurationExpression cfg)
    {
        cfg.CreateMap<SearchResultProfileItemGlobalSearch, SearchResultProfileViewModel>();
        cfg.CreateMap<SearchResultPostItem, SearchResultPostViewModel>();
        cfg.CreateMap<SearchResultMessageItemSimple, SearchResultMessageViewModel>();
        cfg.CreateMap<SearchResultGroupItem, SearchResultGroupViewModel>();
        // The event view model's To is not filled from the source, so it keeps its default, and
        // configuration validation does not flag it as unmapped.
        cfg.CreateMap<SearchResultEventItem, SearchResultEventViewModel>().ForMember(x => x.To, opt => opt.Ignore());
        // AllowComments on the media view model is likewise skipped and stays at its default after
        // mapping.
        cfg.CreateMap<SearchResultMediaItem, SearchResultMediaViewModel>().ForMember(x => x.AllowComments, opt => opt.Ignore());
    }
}
