/*
 * Checks EntityModelConverter in both directions with an AutoMapper configuration that creates
 * maps on demand, so no map between TestModel and TestEntity is declared anywhere. Only Id and
 * Name exist on both types, and those are the members asserted.
 */
using System.Collections.Generic;
using AutoMapper;
using jalteza.Common.Data.Converter;
using jalteza.Common.Models;
using Xunit;

namespace jalteza.Tests.Data
{
    public class EntityModelConverterTests
    {
        public class TestModel : IModel
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// CreateMissingTypeMaps builds a map the first time a type pair is converted; with
        /// ValidateInlineMaps off, those maps are not rejected for entity members the model lacks,
        /// such as ClientId.
        /// </summary>
        private static readonly EntityModelConverter<TestModel, TestEntity> Converter =
            new EntityModelConverter<TestModel, TestEntity>(new MappingEngineAdapter(
                new MapperConfiguration(c => { c.CreateMissingTypeMaps = true; c.ValidateInlineMaps = false; }).CreateMapper()));

        [Fact]
        public void ConvertsBothWaysAndUpdatesInPlace()
        {
            var models = Converter.GetModelList(new List<TestEntity> { new TestEntity { Id = 1, Name = "a" }, new TestEntity { Id = 2 } });
            Assert.Equal(new[] { 1, 2 }, models.ConvertAll(m => m.Id));
            Assert.Equal("a", models[0].Name);

            var entity = Converter.ModelToEntity(new TestModel { Id = 3, Name = "c" });
            Assert.Equal((3, "c"), (entity.Id, entity.Name));

            var model = new TestModel();
            // UpdateModel fills an existing instance instead of returning a new one.
            Converter.UpdateModel(new TestEntity { Id = 4, Name = "d" }, model);
            Assert.Equal((4, "d"), (model.Id, model.Name));
        }
    }
}
