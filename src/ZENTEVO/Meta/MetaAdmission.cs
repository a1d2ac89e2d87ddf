/*
 * Asset for an admission exercise that links a word, a patient type and localized text. Text
 * resolves in the current LocalizedText.Language on every read.
 */
using UnityEngine;

namespace ZENTEVO.Meta
{
    using Model;
    
    [CreateAssetMenu(fileName = "Admission exercise",
                     menuName = "Panik Im Spital/Meta/Admission exercise",
                     order = 2)]
    public class MetaAdmission : AbstractMetaExercise
    {
        public MetaWord _word;
        public PatientType _patientType;
        public LocalizedText _texts;

        public MetaWord Word { get { return _word; } }
        public string Text { get { return _texts.Value; } }
        public PatientType PatientType { get { return _patientType; } }
    }
}
