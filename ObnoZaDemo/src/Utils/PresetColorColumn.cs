/*
 * Groups preset color items into one list, empty when created.
 */
using System.Collections.Generic;

namespace ObnoZaDemo.Utils;

public class PresetColorColumn
{
    public List<PresetColorItem> Colors { get; } = [];
}
