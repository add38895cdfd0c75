/*
 * Binds decimal values by swapping dots for commas before conversion, and falls back to the
 * default binder when conversion fails.
 */
namespace Core.Web.Binders
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Web.Mvc;

    public class DecimalModelBinder : DefaultModelBinder
    {
        public override object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var val = bindingContext.ValueProvider.GetValue(bindingContext.ModelName);

            try
            {
                // Convert.ToDecimal uses the current culture, so "1.5" becomes "1,5". A missing
                // value throws here and reaches the fallback.
                return Convert.ToDecimal(val.AttemptedValue.Replace('.', ','));
            }
            catch (Exception)
            {
                return base.BindModel(controllerContext, bindingContext);
            }
        }
    }
}
