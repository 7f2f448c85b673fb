// Remplaçant de XLabs.Ioc (paquet non servi ici) : résolveur global, conteneur simple de fabriques par type.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
    /// <summary>Résout une instance d'un type enregistré.</summary>
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    /// <summary>Résolveur global de l'application, posé une fois au démarrage.</summary>
    public static class Resolver
    {
        private static IResolver _resolver;

        /// <summary>Indique si un résolveur est posé.</summary>
        public static bool IsSet => _resolver != null;

        public static void SetResolver(IResolver resolver)
        {
            _resolver = resolver;
        }

        public static T Resolve<T>() where T : class
        {
            if (_resolver == null)
                throw new InvalidOperationException("Resolver not set");
            return _resolver.Resolve<T>();
        }
    }

    /// <summary>Conteneur qui garde une fabrique par type.</summary>
    public class SimpleContainer : IResolver
    {
        private readonly Dictionary<Type, Func<IResolver, object>> _factories = new Dictionary<Type, Func<IResolver, object>>();

        public SimpleContainer Register<T>(Func<IResolver, T> factory) where T : class
        {
            lock (_factories)
                _factories[typeof(T)] = r => factory(r);
            return this;
        }

        public IResolver GetResolver() => this;

        public T Resolve<T>() where T : class
        {
            Func<IResolver, object> factory;
            lock (_factories)
                _factories.TryGetValue(typeof(T), out factory);
            return (T)factory?.Invoke(this);
        }
    }
}
