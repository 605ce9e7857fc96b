/*
 * Callbacks that write an object through a JsonWriter, one typed and one untyped.
 */
using Alsanor.LitJSON;

namespace LitJsonBL
{
  public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
  internal delegate void ExporterFunc (object obj, JsonWriter writer);
}
