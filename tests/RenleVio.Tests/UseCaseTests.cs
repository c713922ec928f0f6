using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using RenleVio.Domain;
using RenleVio.Domain.Gateways;
using RenleVio.Domain.Interactors;
using RenleVio.Domain.Models;
using Xunit;

namespace RenleVio.Tests
{
    /// <summary>
    /// The use cases' validation and failure paths: they answer with a failed result, never throw.
    /// </summary>
    public class UseCaseTests
    {
        private readonly OfflineGateway _gateway = new OfflineGateway();

        [Fact]
        public async Task GetCities_OnServiceFailure_AnswersFailedResultWithoutCities()
        {
            var response = await new GetCitiesUseCase(_gateway, new GetCitiesRequestMessageValidator())
                .Handle(new GetCitiesRequestMessage("ru"));

            Assert.False(response.ValidationResult.IsValid);
            Assert.StartsWith("Error messageSystem.Net.Http.HttpRequestException: offline",
                ((FailedValidationResult)response.ValidationResult).ErrorMessage);
            Assert.Null(response.Cities);
        }

        [Fact]
        public async Task SaveSelectedCity_RejectsNullCityBeforeSaving()
        {
            var response = await new SaveSelectedCityUseCase(_gateway, new SaveSelectedCityRequestMessageValidator())
                .Handle(new SaveSelectedCityRequestMessage(null));

            Assert.Equal("Selected city can't be null", response.ValidationResult.Errors.Single().ErrorMessage);
            Assert.Equal(0, _gateway.Calls);
        }

        [Fact]
        public async Task GetSelectedCity_WithNoSavedCity_AnswersFailedResult()
        {
            var response = await new GetSelectedCityUseCase(_gateway).Handle(new GetSelectedCityRequestMessage());

            Assert.False(response.ValidationResult.IsValid);
            Assert.Null(response.SelectedCity);
        }

        [Fact]
        public async Task SendPosition_RejectsMissingValuesAndReportsFailure()
        {
            var useCase = new SendPositionUseCase(_gateway, new SendPositionRequestMessageValidator());

            var rejected = await useCase.Handle(new SendPositionRequestMessage("", null, "", CancellationToken.None));
            var failed = await useCase.Handle(new SendPositionRequestMessage("kyiv.driver-portal.example", new Position(), "c1",
                CancellationToken.None));

            Assert.Equal(new[] { "Domain can't be null or empty", "Position can't be null", "Cookie can't be null or empty" },
                rejected.ValidationResult.Errors.Select(error => error.ErrorMessage));
            Assert.Equal(1, _gateway.Calls);
            Assert.StartsWith("Exception: System.Net.Http.HttpRequestException", ((FailedValidationResult)failed.ValidationResult).ErrorMessage);
            Assert.Null(failed.Order);
        }

        [Fact]
        public async Task GetMenuItems_OnServiceFailure_AnswersFailedResultWithoutItems()
        {
            var response = await new GetMenuItemsUseCase(_gateway, new GetMenuItemsRequestMessageValidator())
                .Handle(new GetMenuItemsRequestMessage("kyiv.driver-portal.example", "c1", "ru"));

            Assert.False(response.ValidationResult.IsValid);
            Assert.Null(response.MenuItems);
        }

        /// <summary>
        /// Gateways of a phone without a network.
        /// </summary>
        private sealed class OfflineGateway : ICityService, IMenuService, IUserService
        {
            public int Calls { get; private set; }

            public Task<IList<City>> GetCitiesAsync(string lang) => Fail<IList<City>>();

            public Task SaveSelectedCity(City city) => Fail<bool>();

            public Task<City> GetSelectedCity() => Task.FromException<City>(new KeyNotFoundException("selectedCity"));

            public Task<IList<MenuItem>> GetMenuItems(string domain, string cookie, string lang) => Fail<IList<MenuItem>>();

            public Task InvalidateMenuItems() => Fail<bool>();

            public Task<bool> IsMenuItemsPersisted() => Fail<bool>();

            public Task<string> SendPosition(string domain, Position position, string cookie, CancellationToken? token = null) => Fail<string>();

            public Task<string> SubscribeForNotifications(string platformType, CancellationToken? token = null) => Fail<string>();

            public Task<string> UnsubscribeFromNotifications(string platformType, CancellationToken? token = null) => Fail<string>();

            public bool CanSendOrRemoveDeviceToken() => false;

            private Task<T> Fail<T>()
            {
                Calls++;
                return Task.FromException<T>(new HttpRequestException("offline"));
            }
        }
    }
}
