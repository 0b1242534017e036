// Stands in for LitJson (JsonData, JsonMapper): the members the game uses, parsed and written with System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace LitJson
{
    public class JsonData
    {
        enum Kind { None, Object, Array, String, Int, Long, Double, Boolean }

        Kind _kind;
        object _value;
        List<JsonData> _list;
        Dictionary<string, JsonData> _props;
        List<string> _keys;

        public JsonData() { }
        JsonData(Kind kind, object value) { _kind = kind; _value = value; }

        public static implicit operator JsonData(int v) => new JsonData(Kind.Int, v);
        public static implicit operator JsonData(long v) => new JsonData(Kind.Long, v);
        public static implicit operator JsonData(double v) => new JsonData(Kind.Double, v);
        public static implicit operator JsonData(bool v) => new JsonData(Kind.Boolean, v);
        public static implicit operator JsonData(string v) => new JsonData(Kind.String, v);

        public static explicit operator int(JsonData d) => (int)d.Get(Kind.Int);
        public static explicit operator long(JsonData d) => d._kind == Kind.Int ? (int)d._value : (long)d.Get(Kind.Long);
        public static explicit operator double(JsonData d) => (double)d.Get(Kind.Double);
        public static explicit operator bool(JsonData d) => (bool)d.Get(Kind.Boolean);
        public static explicit operator string(JsonData d) => (string)d.Get(Kind.String);

        object Get(Kind kind)
        {
            if (_kind != kind) throw new InvalidCastException($"JsonData holds {_kind}, not {kind}");
            return _value;
        }

        List<JsonData> AsArray()
        {
            if (_kind == Kind.None) { _kind = Kind.Array; _list = new List<JsonData>(); }
            if (_kind != Kind.Array) throw new InvalidOperationException("JsonData is not an array");
            return _list;
        }

        Dictionary<string, JsonData> AsObject()
        {
            if (_kind == Kind.None) { _kind = Kind.Object; _props = new Dictionary<string, JsonData>(); _keys = new List<string>(); }
            if (_kind != Kind.Object) throw new InvalidOperationException("JsonData is not an object");
            return _props;
        }

        public int Count => _kind switch
        {
            Kind.Array => _list.Count,
            Kind.Object => _props.Count,
            _ => throw new InvalidOperationException("JsonData is neither an array nor an object"),
        };

        public ICollection<string> Keys { get { AsObject(); return _keys; } }

        public int Add(JsonData value)
        {
            var list = AsArray();
            list.Add(value);
            return list.Count - 1;
        }

        public JsonData this[int index]
        {
            get => AsArray()[index];
            set => AsArray()[index] = value;
        }

        public JsonData this[string key]
        {
            get => AsObject()[key];
            set
            {
                var props = AsObject();
                if (!props.ContainsKey(key)) _keys.Add(key);
                props[key] = value;
            }
        }

        /// <summary>
        /// Objects, arrays and untyped values give an empty string in this stub, where LitJson
        /// returns describing text such as JsonData object.
        /// </summary>
        public override string ToString() => _kind switch
        {
            Kind.String => (string)_value,
            Kind.Double => ((double)_value).ToString(CultureInfo.InvariantCulture),
            Kind.Int or Kind.Long or Kind.Boolean => _value.ToString(),
            _ => string.Empty,
        };

        internal static JsonData Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonData();
                    o.AsObject();
                    foreach (var p in e.EnumerateObject()) o[p.Name] = Read(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JsonData();
                    a.AsArray();
                    foreach (var item in e.EnumerateArray()) a.Add(Read(item));
                    return a;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int i)) return i;
                    if (e.TryGetInt64(out long l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        internal void Write(Utf8JsonWriter w)
        {
            switch (_kind)
            {
                case Kind.Object:
                    w.WriteStartObject();
                    foreach (var k in _keys) { w.WritePropertyName(k); Write(w, _props[k]); }
                    w.WriteEndObject();
                    break;
                case Kind.Array:
                    w.WriteStartArray();
                    foreach (var item in _list) Write(w, item);
                    w.WriteEndArray();
                    break;
                case Kind.String: w.WriteStringValue((string)_value); break;
                case Kind.Int: w.WriteNumberValue((int)_value); break;
                case Kind.Long: w.WriteNumberValue((long)_value); break;
                case Kind.Double: w.WriteNumberValue((double)_value); break;
                case Kind.Boolean: w.WriteBooleanValue((bool)_value); break;
                default: w.WriteNullValue(); break;
            }
        }

        static void Write(Utf8JsonWriter w, JsonData d)
        {
            if (d == null) w.WriteNullValue(); else d.Write(w);
        }

        internal bool IsUntyped => _kind == Kind.None;
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new JsonData();
            using var doc = JsonDocument.Parse(json);
            return JsonData.Read(doc.RootElement);
        }

        public static string ToJson(JsonData data)
        {
            if (data == null || data.IsUntyped) return string.Empty;
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                data.Write(w);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }
}
