/*
 * Binds a model by reading the whole request body as UTF-8 and deserializing it with Json.NET into
 * the requested model type.
 */
namespace Core.Web.Binders
{
    using System.IO;
    using System.Text;
    using System.Web.Mvc;
    using Newtonsoft.Json;

    public class JsonModelBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            // Rewinds the body stream. If something has already read the stream, ReadToEnd would
            // otherwise return an empty string.
            controllerContext.HttpContext.Request.InputStream.Position = 0;

            using (var reader = new StreamReader(controllerContext.RequestContext.HttpContext.Request.InputStream, Encoding.UTF8))
            {
                var bodyText = reader.ReadToEnd();
                return JsonConvert.DeserializeObject(bodyText, bindingContext.ModelType);
            }
        }
    }
}
