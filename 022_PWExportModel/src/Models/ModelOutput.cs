/*
 * Entry linking a pack to a model. It copies the model's Id and Name, and Output and Period stay
 * null until they are set.
 */
using System;

namespace PWExportModel.Models
{
    public class ModelOutput
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Output { get; set; }
        public string Period { get; set; }

        public ModelOutput() { }
        public ModelOutput(Model model)
        {
            Id = model.Id;
            Name = model.Name;
        }
    }
}
