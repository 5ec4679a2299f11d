/*
 * Projects sequences of LINQ to XML attributes or elements onto their string values, throwing at
 * call time if the sequence itself is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Alrinor.Sprout.Extensions
{
    public static class XmlLinqExtensions
    {
        public static IEnumerable<string> AttributeValues(
            this IEnumerable<XAttribute> attributes)
        {
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            // The projection is deferred, so nothing is read until the result is enumerated.
            return attributes.Select(a => a.Value);
        }

        public static IEnumerable<string> ElementValues(
            this IEnumerable<XElement> elements)
        {
            if (elements == null)
            {
                throw new ArgumentNullException("elements");
            }

            return elements.Select(e => e.Value);
        }
    }
}
