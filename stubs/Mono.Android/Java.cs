// Stand-in de Mono.Android : objets Java (Java.Lang, Java.IO, Java.Util, Java.Net) et Android.Runtime, membres appelés seulement.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Android.Runtime
{
    /// <summary>Objet Java vu de .NET.</summary>
    public interface IJavaObject : IDisposable
    {
    }

    /// <summary>Conversions d'objets Java.</summary>
    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class => (T)(object)instance;
    }

    /// <summary>Marque un paramètre d'énumération générée.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Java.Lang
{
    /// <summary>Base des objets Java.</summary>
    public class Object : Android.Runtime.IJavaObject
    {
        /// <summary>Classe Java de l'objet.</summary>
        public Class Class => new Class(GetType());

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static explicit operator string(Object value) => value?.ToString();
    }

    /// <summary>Suite de caractères Java.</summary>
    public interface ICharSequence
    {
        int Length();
    }

    /// <summary>Chaîne Java.</summary>
    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value ?? string.Empty;
        }

        public int Length() => _value.Length;

        public override string ToString() => _value;
    }

    /// <summary>Classe Java, vue par la réflexion .NET.</summary>
    public sealed class Class : Object
    {
        private readonly Type _type;

        internal Class(Type type)
        {
            _type = type;
        }

        /// <summary>Méthode publique du nom Java donné (getX cherche aussi la propriété X), ou null.</summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            var method = _type.GetMethods().FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == parameterTypes.Length);
            if (method == null && name.StartsWith("get") && parameterTypes.Length == 0)
                method = _type.GetProperty(name.Substring(3))?.GetGetMethod();
            return method == null ? null : new Reflect.Method(method);
        }
    }

    /// <summary>Exception Java.</summary>
    public class Exception : System.Exception
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang.Reflect
{
    /// <summary>Méthode Java.</summary>
    public sealed class Method : Java.Lang.Object
    {
        private readonly System.Reflection.MethodInfo _method;

        internal Method(System.Reflection.MethodInfo method)
        {
            _method = method;
        }

        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            var result = _method.Invoke(obj, args);
            return result == null ? null : result as Java.Lang.Object ?? new Java.Lang.String(result.ToString());
        }
    }
}

namespace Java.IO
{
    /// <summary>Fichier : chemin du système de fichiers hôte.</summary>
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);

        public override string ToString() => AbsolutePath;
    }

    /// <summary>Lecteur de caractères.</summary>
    public abstract class Reader : Java.Lang.Object
    {
    }

    /// <summary>Lecteur de caractères sur un flux d'octets.</summary>
    public class InputStreamReader : Reader
    {
        internal System.IO.StreamReader Inner { get; }

        public InputStreamReader(System.IO.Stream stream)
        {
            Inner = new System.IO.StreamReader(stream);
        }
    }

    /// <summary>Lecteur tamponné, ligne par ligne.</summary>
    public class BufferedReader : Reader
    {
        private readonly System.IO.StreamReader _reader;

        public BufferedReader(Reader reader)
        {
            _reader = ((InputStreamReader)reader).Inner;
        }

        public bool Ready() => !_reader.EndOfStream;

        public Task<string> ReadLineAsync() => _reader.ReadLineAsync();
    }
}

namespace Java.Util
{
    /// <summary>Langue et pays de l'appareil, pris de la culture courante de l'hôte.</summary>
    public sealed class Locale : Java.Lang.Object
    {
        private readonly string _name;

        private Locale(string name)
        {
            _name = name;
        }

        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture.Name.Replace("-", "_"));

        public override string ToString() => _name;
    }

    /// <summary>Identifiant unique.</summary>
    public sealed class UUID : Java.Lang.Object
    {
        private readonly Guid _value;

        private UUID(Guid value)
        {
            _value = value;
        }

        public static UUID FromString(string name) => new UUID(Guid.Parse(name));

        public override string ToString() => _value.ToString();
    }
}

namespace Java.Net
{
    /// <summary>Erreur de protocole réseau.</summary>
    public class ProtocolException : System.IO.IOException
    {
        public ProtocolException(string message) : base(message)
        {
        }
    }
}
