using AutoMapper;

/// <summary>
/// The subscription as SubscriptionStore keeps it on disk (<see cref="SubscriptionData"/>) and back.
/// </summary>
internal class SubscriptionDataProfile : Profile
{
    public SubscriptionDataProfile()
    {
        CreateMap<Subscription, SubscriptionData>()
            .ForMember(d => d.Title, o => o.MapFrom(s => s.CloudSubscriptionId))
            .ForMember(d => d.Type, o => o.MapFrom(s => s.SubscriptionType))
            .ForMember(d => d.Create, o => o.MapFrom(s => s.StartDateUtc))
            .ForMember(d => d.Edit, o => o.MapFrom(s => s.EndDateUtc))
            .ForMember(d => d.Tag, o => o.MapFrom(s => s.UserId));
        CreateMap<SubscriptionData, Subscription>()
            .ConstructUsing(d => new Subscription())
            .ForMember(s => s.CloudSubscriptionId, o => o.MapFrom(d => d.Title))
            .ForMember(s => s.SubscriptionType, o => o.MapFrom(d => d.Type))
            .ForMember(s => s.StartDateUtc, o => o.MapFrom(d => d.Create))
            .ForMember(s => s.EndDateUtc, o => o.MapFrom(d => d.Edit))
            .ForMember(s => s.UserId, o => o.MapFrom(d => d.Tag));
    }
}
