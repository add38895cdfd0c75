/*
 * Checks the decimal and JSON model binders against binding contexts built by hand. Binding<T>
 * switches the thread to ru-RU, where the comma is the decimal separator, and offers the value
 * under the name "price". BindDecimal resolves the binder through the global registry, as the site
 * does. BindJson feeds a request body through TestRequest.
 */
namespace Core.Web.Tests
{
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Threading;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Routing;
    using Core.Web.Binders;
    using Newtonsoft.Json;
    using Xunit;

    public class BinderTests
    {
        public class Item
        {
            public string Name { get; set; }
        }

        private static ModelBindingContext Binding<T>(string value)
        {
            // The culture stays on the test thread after the call returns.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
            var values = new NameValueCollection();
            // A null value leaves the collection empty, so the provider finds nothing under
            // "price": this is the missing case.
            if (value != null)
            {
                values.Add("price", value);
            }

            return new ModelBindingContext
            {
                ModelName = "price",
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, typeof(T)),
                ValueProvider = new NameValueCollectionValueProvider(values, CultureInfo.CurrentCulture),
            };
        }

        private static object BindDecimal(ModelBindingContext context)
        {
            // ModelBinders.Binders is shared by the whole process, so each call registers the
            // binder again before using it.
            ModelBinders.Binders[typeof(decimal)] = new DecimalModelBinder();
            return ModelBinders.Binders.GetBinder(typeof(decimal)).BindModel(new ControllerContext(), context);
        }

        [Fact]
        public void DecimalBindsDotAndCommaUnderRuRuAndMissingAsNull()
        {
            Assert.Equal(1.5m, BindDecimal(Binding<decimal>("1.5")));
            // Under ru-RU both the dot and the comma parse to 1.5.
            Assert.Equal(1.5m, BindDecimal(Binding<decimal>("1,5")));
            Assert.Null(BindDecimal(Binding<decimal?>(null)));
        }

        [Fact]
        public void DecimalFallsBackToDefaultBinderOnText()
        {
            // For a non-numeric word the decimal binder hands over to the default binder, which
            // returns null and records exactly one model-state error.
            var context = Binding<decimal>("много");
            Assert.Null(BindDecimal(context));
            Assert.Single(context.ModelState["price"].Errors);
        }

        private static object BindJson(string body)
        {
            var http = new HttpContextWrapper(TestRequest.Context(body));
            var controllerContext = new ControllerContext { RequestContext = new RequestContext(http, new RouteData()) };
            // Binding<Item>(null) gives only the model type and name. The binder reads the object
            // from the request body.
            return new JsonModelBinder().BindModel(controllerContext, Binding<Item>(null));
        }

        [Fact]
        public void JsonBindsWholeBodyWhateverTheName()
        {
            Assert.Equal("чай", ((Item)BindJson("{\"Name\":\"чай\"}")).Name);
        }

        [Fact]
        public void JsonEmptyBodyIsNullAndMalformedThrows()
        {
            // An empty body gives null. A truncated object throws some subtype of JsonException.
            Assert.Null(BindJson(""));
            Assert.ThrowsAny<JsonException>(() => BindJson("{\"Name\":"));
        }
    }
}
