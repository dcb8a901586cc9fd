#!/usr/bin/env python3
# Stand-in for the Android platform's resource designer: turns the R.java that aapt makes from the
# app's Resources folder into the _Microsoft.Android.Resource.Designer.ResourceConstant class that
# the app's Resource.Designer.cs derives from.
# usage: RJavaToCSharp.py <dir holding R.java (searched)> <out.cs>
import os, re, sys

# aapt's class names, and the names the C# designer gives them.
NAMES = {'anim': 'Animation', 'animator': 'Animator', 'array': 'Array', 'attr': 'Attribute', 'bool': 'Boolean',
         'color': 'Color', 'dimen': 'Dimension', 'drawable': 'Drawable', 'font': 'Font', 'id': 'Id', 'integer': 'Integer',
         'layout': 'Layout', 'menu': 'Menu', 'mipmap': 'Mipmap', 'plurals': 'Plurals', 'raw': 'Raw', 'string': 'String',
         'style': 'Style', 'styleable': 'Styleable', 'xml': 'Xml', 'transition': 'Transition'}

src_dir, out = sys.argv[1], sys.argv[2]
java = next(os.path.join(d, f) for d, _, fs in os.walk(src_dir) for f in fs if f == 'R.java')
text = open(java).read()
lines = ['// Generated at build time from aapt\'s R.java by stubs/Android/RJavaToCSharp.py.',
         'namespace _Microsoft.Android.Resource.Designer', '{',
         '    public partial class ResourceConstant', '    {']
for m in re.finditer(r'public static final class (\w+) \{(.*?)\n    \}', text, re.S):
    kind, body = m.group(1), m.group(2)
    lines.append(f'        public partial class {NAMES.get(kind, kind.capitalize())}')
    lines.append('        {')
    for f in re.finditer(r'public static final int (\w+)\s*=\s*(0x[0-9a-fA-F]+|\d+);', body):
        lines.append(f'            public const int {f.group(1)} = {f.group(2)};')
    for f in re.finditer(r'public static final int\[\] (\w+)\s*=\s*\{([^}]*)\};', body, re.S):
        values = ', '.join(v.strip() for v in f.group(2).split(',') if v.strip())
        lines.append(f'            public static readonly int[] {f.group(1)} = new int[] {{ {values} }};')
    lines.append('        }')
lines += ['    }', '}', '']
os.makedirs(os.path.dirname(os.path.abspath(out)), exist_ok=True)
new = '\n'.join(lines)
if not os.path.exists(out) or open(out).read() != new:
    open(out, 'w').write(new)
