// Stand-in for ASP.NET 4.5's Web Forms model binding, which Mono's System.Web lacks: FormView and
// ListView with SelectMethod, UpdateMethod, DeleteMethod, ItemType and CallingDataMethods, and a
// ValidationSummary that shows model state errors. Web.config's tagMapping puts these controls in
// place of Web Forms' own. A control selects when it has not been bound yet, and again after its
// own update or delete; its data methods run on the object that CallingDataMethods gives, else on
// the user control or page whose markup holds it.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Web;
using System.Web.ModelBinding;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ModelBinding
{
    public class FormView : System.Web.UI.WebControls.FormView
    {
        private bool updated;

        public FormView()
        {
            ItemUpdating += (sender, e) => { e.Cancel = updated = true; DataMethods.Call(this, CallingDataMethods, UpdateMethod, ItemType, e.NewValues, e.Keys); };
            ItemDeleting += (sender, e) => { e.Cancel = updated = true; DataMethods.Call(this, CallingDataMethods, DeleteMethod, ItemType, e.Values, e.Keys); };
        }

        public new string ItemType { get; set; }
        public new string SelectMethod { get; set; }
        public new string UpdateMethod { get; set; }
        public new string DeleteMethod { get; set; }
        public new event CallingDataMethodsEventHandler CallingDataMethods;

        protected override void OnPreRender(EventArgs e)
        {
            if (SelectMethod != null && (ViewState["Selected"] == null || updated))
            {
                DataMethods.Select(this, CallingDataMethods, SelectMethod);
                ViewState["Selected"] = true;
            }
            base.OnPreRender(e);
        }
    }

    public class ListView : System.Web.UI.WebControls.ListView
    {
        private bool deleted;

        public ListView()
        {
            // Mono gives the event no keys: the item's own data keys stand in for them.
            ItemDeleting += (sender, e) => { e.Cancel = deleted = true; DataMethods.Call(this, CallingDataMethods, DeleteMethod, ItemType, e.Values, DataKeys[e.ItemIndex].Values); };
        }

        public new string ItemType { get; set; }
        public new string SelectMethod { get; set; }
        public new string DeleteMethod { get; set; }
        public new event CallingDataMethodsEventHandler CallingDataMethods;

        protected override void OnPreRender(EventArgs e)
        {
            if (SelectMethod != null && (ViewState["Selected"] == null || deleted))
            {
                DataMethods.Select(this, CallingDataMethods, SelectMethod);
                ViewState["Selected"] = true;
            }
            base.OnPreRender(e);
        }
    }

    /// <summary>
    /// Shows the validators' errors and, with ShowModelStateErrors, the model state errors of the
    /// request's data methods.
    /// </summary>
    public class ValidationSummary : System.Web.UI.WebControls.ValidationSummary
    {
        public new bool ShowModelStateErrors { get; set; } = true;

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            var errors = DataMethods.ModelState(Context).Values.SelectMany(state => state.Errors).ToList();
            if (ShowModelStateErrors && errors.Count > 0)
            {
                writer.Write("<ul>");
                foreach (var error in errors)
                {
                    writer.Write("<li>" + HttpUtility.HtmlEncode(error.ErrorMessage) + "</li>");
                }
                writer.Write("</ul>");
            }
        }
    }

    internal static class DataMethods
    {
        /// <summary>
        /// The request's model state, as ASP.NET keeps it on its page.
        /// </summary>
        public static ModelStateDictionary ModelState(HttpContext context)
        {
            var modelState = context.Items[typeof(ModelStateDictionary)] as ModelStateDictionary;
            if (modelState == null)
            {
                context.Items[typeof(ModelStateDictionary)] = modelState = new ModelStateDictionary();
            }
            return modelState;
        }

        /// <summary>
        /// Binds the control to the select method's items: none for null, an IEnumerable's own,
        /// else the one value.
        /// </summary>
        public static void Select(BaseDataBoundControl control, CallingDataMethodsEventHandler calling, string method)
        {
            var result = Call(control, calling, method, null, new OrderedDictionary(), new OrderedDictionary());
            control.DataSource = result == null ? new object[0] : result as IEnumerable ?? new[] { result };
            control.DataBind();
        }

        /// <summary>
        /// Calls the data method; a parameter of the ItemType gets a new item set from values, one
        /// with a value provider source its value by the parameter's name, and one named after a
        /// key that key's value. Its model state errors join the request's.
        /// </summary>
        public static object Call(Control control, CallingDataMethodsEventHandler calling, string method, string itemType, IOrderedDictionary values, IOrderedDictionary keys)
        {
            var e = new CallingDataMethodsEventArgs();
            if (calling != null)
            {
                calling(control, e);
            }
            var target = e.DataMethodsObject ?? control.TemplateControl;
            var modelState = ModelState(HttpContext.Current);
            var context = new ModelBindingExecutionContext(new HttpContextWrapper(HttpContext.Current), modelState);
            var info = target.GetType().GetMethod(method);
            var arguments = info.GetParameters().Select(parameter =>
            {
                if (parameter.ParameterType.FullName == itemType)
                {
                    var item = Activator.CreateInstance(parameter.ParameterType);
                    foreach (DictionaryEntry value in values)
                    {
                        var property = parameter.ParameterType.GetProperty((string)value.Key);
                        property.SetValue(item, Result(value.Value).ConvertTo(property.PropertyType));
                    }
                    return item;
                }
                var source = parameter.GetCustomAttributes(false).OfType<IValueProviderSource>().FirstOrDefault();
                if (source != null)
                {
                    var result = source.GetValueProvider(context).GetValue(parameter.Name);
                    return result == null ? null : result.ConvertTo(parameter.ParameterType);
                }
                var key = keys.Keys.Cast<string>().FirstOrDefault(k => string.Equals(k, parameter.Name, StringComparison.OrdinalIgnoreCase));
                return key == null ? null : Result(keys[key]).ConvertTo(parameter.ParameterType);
            }).ToArray();
            object returned;
            try
            {
                returned = info.Invoke(target, arguments);
            }
            catch (TargetInvocationException exception)
            {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                throw;
            }
            var ownModelState = target.GetType().GetProperty("ModelState");
            var own = ownModelState == null ? null : ownModelState.GetValue(target) as ModelStateDictionary;
            if (own != null)
            {
                foreach (var state in own)
                {
                    foreach (var error in state.Value.Errors)
                    {
                        modelState.AddModelError(state.Key, error.ErrorMessage);
                    }
                }
            }
            return returned;
        }

        private static ValueProviderResult Result(object value)
        {
            return new ValueProviderResult(value, Convert.ToString(value, CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
        }
    }
}
