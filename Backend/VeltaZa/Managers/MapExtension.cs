/*
 * Converts subscriptions among the domain entity, the DTO and the view model by passing fields
 * positionally to each target's constructor. Dates go through ToUtcDate labelled with their
 * property name, and the view model constructor applies ToUtcDate again.
 */
using System;
using VeltaZa.Domain;
using VeltaZa.ViewModels;

namespace VeltaZa.Managers;

internal class MapExtension
{
    public static SubscriptionViewModel Map(Subscription subscription)
    {
        return new SubscriptionViewModel(subscription.Id, subscription.CloudSubscriptionId, subscription.SubscriptionType, subscription.StartDateUtc.ToUtcDate("StartDateUtc"), subscription.EndDateUtc.ToUtcDate("EndDateUtc"), subscription.UserId);
    }

    public static SubscriptionViewModel Map(SubscriptionDTO dto)
    {
        // DTO fields map by position: Title to CloudSubscriptionId, Type to SubscriptionType,
        // Create and Edit to the start and end dates, and Tag to UserId.
        return new SubscriptionViewModel(dto.Id, dto.Title, dto.Type, dto.Create.ToUtcDate("Create"), dto.Edit.ToUtcDate("Edit"), dto.Tag);
    }

    public static SubscriptionDTO Map(SubscriptionViewModel viewModel)
    {
        return new SubscriptionDTO(viewModel.Id, viewModel.CloudSubscriptionId, viewModel.SubscriptionType,
            viewModel.StartDateUtc.ToUtcDate("StartDateUtc"),
            viewModel.EndDateUtc.ToUtcDate("EndDateUtc"), viewModel.UserId);
    }
}
