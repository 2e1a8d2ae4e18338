/*
 * Supplies the values of filter expression variables for one file and checks variable names before
 * evaluation. FileVariableResolver answers the file tokens from a FileEntry and hands any other
 * numeric name to the base class's constant parsing. VariableNameValidator visits expressions and
 * rejects property or variable names that are not known. FixedVariableResolver answers only the
 * folder token, with a fixed string, and rejects everything else, numeric requests included.
 */
using System;
using Caching;
using Localization;

namespace FileBadger.Evaluation
{
    //
    // Evaluates expression variables of a file
    //
    internal class FileVariableResolver : VariableResolverBase
    {
        /// <summary>
        /// The file that every lookup reads; it is set once, by the constructor.
        /// </summary>
        private FileEntry m_FileEntry;

        //
        // Construction
        //
        public FileVariableResolver(FileEntry fileEntry) { this.m_FileEntry = fileEntry; }

        //
        // Implementation
        //
        internal override double GetNumericValue(string field)
        {
            double val = 0;
            // Names are lowercased first because every token constant is lowercase, so $FileSize
            // and $filesize reach the same branch.
            field = field.ToLower();
            FileEntry entry = this.m_FileEntry;
            // time/date
            if (field == FileLastWriteTimeToken)
            {
                // Times become Unix timestamps so they compare numerically with $datetime. and
                // $now constants, which ResolveNumericValue converts the same way.
                val = TimeConverter.GetUnixTimestamp(entry.lastWriteTime);
            }
            else if (field == FileLastAccessTimeToken)
            {
                val = TimeConverter.GetUnixTimestamp(entry.lastAccessTime);
            }
            else if (field == FileCreationTimeToken)
            {
                val = TimeConverter.GetUnixTimestamp(entry.creationTime);
            }
            else if (field == FileSizeToken)
            {
                // file size
                val = entry.size;
            }
            else
            {
                // Any name that is not a file token, such as $now or $days.7, is treated as a
                // constant; unknown names throw there.
                val = ResolveNumericValue(field);
            }
            return val;
        }
        internal override string GetStringValue(string field)
        {
            string strValue = Strings.Empty;
            field = field.ToLower();
            FileEntry entry = this.m_FileEntry;
            string sExtension = string.Empty;
            // The extension is worked out before the branch. If Path.GetExtension throws on the
            // name, the extension stays empty instead of failing the lookup. The result keeps its
            // leading dot, so report.txt gives ".txt".
            try
            {
                sExtension = System.IO.Path.GetExtension(entry.fileName);
            }
            catch (Exception)
            {
                // some rubbish path
            }
            if (field == FileNameToken)
            {
                strValue = entry.fileName;
            }
            else if (field == FilePathToken)
            {
                strValue = entry.GetRelativePath();
            }
            else if (field == FileFolderToken)
            {
                strValue = entry.directory;
            }
            else if (field == FileExtensionToken)
            {
                strValue = sExtension;
            }
            else if (field == FileAttributesToken)
            {
                strValue = Formatting.FormatAttributes(entry.attributes);
            }
            else
            {
                // Also reached for numeric tokens. Asking for $filesize as text uses a known name,
                // so the thrown message says the variable is not supported here rather than
                // unknown.
                VariableResolverBase.ThrowUnknownVariable(field);
            }
            return strValue;
        }
    }

    //
    // Validates expression variable names
    //
    internal class VariableNameValidator : FilterVisitor
    {
        //
        // Implementation
        //
        internal override void Validate(ExpressionBase expression)
        {
            string name = string.Empty;
            PropertyOperand property;
            // Only property operands and variables carry names; any other expression leaves name
            // empty and passes.
            if ((property = expression as PropertyOperand) != null)
            {
                name = property.GetPropertyName();
            }
            else
            {
                Variable variable;
                if ((variable = expression as Variable) != null)
                {
                    name = variable.GetVariableName();
                }
            }
            // The name is lowercased to match the token constants, as the resolvers do.
            if (!string.IsNullOrEmpty(name) && !VariableResolverBase.IsKnownVariable(name.ToLower()))
            {
                throw new EvaluationException(Strings.VariableNotSupported + name + Strings.TryHelpSuggestion);
            }
        }
    }

    //
    // Evaluates expression constant values - ie if they are valid and what their values are
    //
    internal class FixedVariableResolver : VariableResolverBase
    {
        private string m_ConstantValue = string.Empty;

        //
        // Construction
        //
        internal FixedVariableResolver(string constantValue) { this.m_ConstantValue = constantValue; }

        //
        // Implementation
        //
        internal override double GetNumericValue(string variablefield)
        {
            // A fixed constant has no numeric value, so every numeric request fails.
            throw new ParseException(variablefield);
        }
        internal override string GetStringValue(string variablefield)
        {
            string strValue = Strings.Empty;
            variablefield = variablefield.ToLower();
            // The folder token is the one name this resolver answers, and it returns the constant
            // the resolver was built with.
            if (variablefield == FileFolderToken)
            {
                strValue = this.m_ConstantValue;
            }
            else
            {
                throw new ParseException(variablefield);
            }
            return strValue;
        }
    }
}
