using System.Linq;

namespace Tormera.Common
{
    /// <summary>
    /// Copies the value of each public property of <typeparamref name="TSource"/> that can be read into the
    /// public property of <typeparamref name="TDestination"/> with the same name that can be set and holds
    /// that type; other properties are left as they are.
    /// </summary>
    public class PropertyCopier<TSource, TDestination>
    {
        private readonly TSource _source;
        private readonly TDestination _destination;

        public PropertyCopier(TSource source, TDestination destination)
        {
            _source = source;
            _destination = destination;
        }

        /// <summary>
        /// Copies the properties.
        /// </summary>
        public void Copy()
        {
            foreach (var from in typeof(TSource).GetProperties().Where(p => p.CanRead && p.GetGetMethod() != null && p.GetIndexParameters().Length == 0))
            {
                var to = typeof(TDestination).GetProperty(from.Name);
                if (to == null || to.GetSetMethod() == null || to.GetIndexParameters().Length > 0 || !to.PropertyType.IsAssignableFrom(from.PropertyType)) continue;
                to.SetValue(_destination, from.GetValue(_source, null), null);
            }
        }
    }
}
