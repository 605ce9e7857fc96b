/*
 * On load, builds a template from each parsed one, replacing any earlier set, and hands the
 * templates out by id.
 */
using System.Collections.Generic;

// The regiment templates of the configuration, by id.
public class RegimentTemplatesController
{
	private Dictionary<string, RegimentTemplate> _templates = new Dictionary<string, RegimentTemplate>();

	public void LoadRegiments(ParsedRegimentTemplate[] templates)
	{
		_templates.Clear();
		foreach (ParsedRegimentTemplate template in templates)
		{
			// If two templates share an id, the last one parsed is kept.
			_templates[template.id] = new RegimentTemplate(template);
		}
	}

	public RegimentTemplate GetRegimentTemplate(string templateID)
	{
		RegimentTemplate template;
		if (_templates.TryGetValue(templateID, out template))
		{
			return template;
		}
		// An unknown id logs a warning and returns null, so callers must check the result; a null
		// id makes the dictionary lookup throw.
		DebugLog.Warning("RegimentTemplatesController - Tried to access unknown regiment template. ID: {0}", templateID);
		return null;
	}

	public void Destroy()
	{
		_templates.Clear();
	}
}
