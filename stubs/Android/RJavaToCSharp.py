#!/usr/bin/env python3
# Stand-in for the Android platform's resource designer: turns the R.java that aapt makes from the
# app's Resources folder into the _Microsoft.Android.Resource.Designer.ResourceConstant class that
# the app's Resource.Designer.cs derives from.
# aapt takes only lower-case file names, while the app names its layouts and drawables in any case
# (as the Android build allows): --lower copies the Resources folder with lower-cased file names for
# aapt (references to them inside the XML too), and the designer step gives each file-based resource its file's own case back.
# usage: RJavaToCSharp.py --lower <Resources> <copy for aapt>
#        RJavaToCSharp.py <dir holding R.java (searched)> <out.cs> [<Resources>]
import os, re, shutil, sys

if sys.argv[1] == '--lower':
    src, dst = sys.argv[2], sys.argv[3]
    shutil.rmtree(dst, ignore_errors=True)
    for d, _, fs in os.walk(src):
        target = os.path.join(dst, os.path.relpath(d, src))
        os.makedirs(target, exist_ok=True)
        for f in fs:
            if not f.endswith('.xml'):
                shutil.copy(os.path.join(d, f), os.path.join(target, f.lower()))
                continue
            # References to file-based resources inside the XML are lower-cased the same way.
            text = re.sub(r'@(\+?)(layout|drawable|mipmap|menu|anim|animator|xml|raw|font)/([\w.]+)',
                          lambda m: f'@{m.group(1)}{m.group(2)}/{m.group(3).lower()}', open(os.path.join(d, f)).read())
            open(os.path.join(target, f.lower()), 'w').write(text)
    sys.exit(0)

# aapt's class names, and the names the C# designer gives them.
NAMES = {'anim': 'Animation', 'animator': 'Animator', 'array': 'Array', 'attr': 'Attribute', 'bool': 'Boolean',
         'color': 'Color', 'dimen': 'Dimension', 'drawable': 'Drawable', 'font': 'Font', 'id': 'Id', 'integer': 'Integer',
         'layout': 'Layout', 'menu': 'Menu', 'mipmap': 'Mipmap', 'plurals': 'Plurals', 'raw': 'Raw', 'string': 'String',
         'style': 'Style', 'styleable': 'Styleable', 'xml': 'Xml', 'transition': 'Transition'}

src_dir, out = sys.argv[1], sys.argv[2]
# The file's own name for each lower-cased file-based resource: (kind, lower name) -> name.
cased = {}
if len(sys.argv) > 3:
    for d, _, fs in os.walk(sys.argv[3]):
        kind = os.path.basename(d).split('-')[0]
        for f in fs:
            name = re.sub(r'\.(9\.png|xml|png|jpg|gif|webp|ttf|otf|json|txt)$', '', f)
            cased[(kind, name.lower().replace('.', '_'))] = name.replace('.', '_')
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
        lines.append(f'            public const int {cased.get((kind, f.group(1)), f.group(1))} = {f.group(2)};')
    for f in re.finditer(r'public static final int\[\] (\w+)\s*=\s*\{([^}]*)\};', body, re.S):
        values = ', '.join(v.strip() for v in f.group(2).split(',') if v.strip())
        lines.append(f'            public static readonly int[] {f.group(1)} = new int[] {{ {values} }};')
    lines.append('        }')
lines += ['    }', '}', '']
os.makedirs(os.path.dirname(os.path.abspath(out)), exist_ok=True)
new = '\n'.join(lines)
if not os.path.exists(out) or open(out).read() != new:
    open(out, 'w').write(new)
