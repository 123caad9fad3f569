/*
 * Reads embedded text resources from the assembly that contains ReferenceData, and builds
 * ReferenceRule objects from positional values. GetAssembly finds that assembly's simple name and
 * loads it. LoadResource uses that name as the prefix of a manifest resource name and returns the
 * resource's whole content as a string. GetReferenceRule is a private factory that copies its
 * arguments into a new rule.
 */
using CALDATRO.Model;
using System;

using CALDATRO.Engine;
using System.Threading.Tasks;
using System.Reflection;
using System.IO;

    public partial class ReferenceData : IReferenceData
    {
        /// <summary>
        /// The assembly name is also returned through the out parameter, because callers need it to
        /// build manifest resource names.
        /// </summary>
        public Assembly GetAssembly(out string assemblystring)
        {
            // An assembly-qualified name has the form "Type, AssemblyName, Version=…, Culture=…,
            // PublicKeyToken=…", so the second comma-separated field, trimmed, is the simple
            // assembly name.
            assemblystring = typeof(ReferenceData).AssemblyQualifiedName.Split(',')[1].Trim();
            return Assembly.Load(new AssemblyName(assemblystring));
        }

        /// <summary>
        /// Returns the full text of the embedded resource named after the loaded assembly plus the
        /// given file name.
        /// </summary>
        public async Task<string> LoadResource(string filename)
        {
            string assemblystring = string.Empty;
            // With assembly name "A" and filename "x.txt", the resource looked up is "A.x.txt".
            // This only matches if resources were embedded under a prefix equal to the assembly
            // name. If no resource matches, the stream is null and the StreamReader constructor
            // throws ArgumentNullException.
            Stream stream = GetAssembly(out assemblystring).GetManifestResourceStream($"{assemblystring}.{filename}");
            string text = string.Empty;
            // Disposing the reader also closes the resource stream.
            using (var reader = new StreamReader(stream))
            {
                text = await reader.ReadToEndAsync();
            }

            return text;
        }

        /// <summary>
        /// Takes 28 positional values and assigns each one to the ReferenceRule property of
        /// matching name. Callers must pass them in this exact order.
        /// </summary>
        private ReferenceRule GetReferenceRule(int refRuleId
                                            , int refTypeId
                                            , int itemType
                                            , int itemTypeId
                                            , int sortOrder
                                            , int qyNext
                                            , int qyTo
                                            , int qyThen
                                            , int qnNext
                                            , int qnTo
                                            , int qnThen
                                            , bool isFormatted
                                            , int specialTxId
                                            , bool printInRef
                                            , bool citationID1
                                            , bool citationID2
                                            , bool citationIDQ
                                            , bool citationIDY1
                                            , bool citationIDN1
                                            , bool citationDate
                                            , int citationSpecialTxId
                                            , bool citationIDY2
                                            , bool citationIDN2
                                            , bool citationDateQ
                                            , bool citationDateY
                                            , bool citationDateN
                                            , bool isDuplicate
                                            , bool isSkipped
                                            )
        {
            ReferenceRule item = new ReferenceRule
            {
                ReferenceRuleId = refRuleId,
                ReferenceTypeId = refTypeId,
                ItemType = itemType,
                ItemTypeId = itemTypeId,
                SortOrder = sortOrder,
                QYNext = qyNext,
                QYTo = qyTo,
                QYThen = qyThen,
                QNNext = qnNext,
                QNTo = qnTo,
                QNThen = qnThen,
                IsFormatted = isFormatted,
                SpecialTxId = specialTxId,
                PrintInRef = printInRef,
                CitationID1 = citationID1,
                CitationID2 = citationID2,
                CitationIDQ = citationIDQ,
                CitationIDY1 = citationIDY1,
                CitationIDN1 = citationIDN1,
                CitationDate = citationDate,
                CitationSpecialTxId = citationSpecialTxId,
                CitationIDY2 = citationIDY2,
                CitationIDN2 = citationIDN2,
                CitationDateQ = citationDateQ,
                CitationDateY = citationDateY,
                CitationDateN = citationDateN,
                IsDuplicate = isDuplicate,
                IsSkipped = isSkipped
            };

            return item;
        }
    }
