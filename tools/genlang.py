#!/usr/bin/env python3
"""Writes RuntimeData/Language/en/a_updater.xml: every language key the code looks up (the literal keys,
the enum-built families, the static Language fields), in plain English made from the key's own words.
Run from the repository root: python3 tools/genlang.py [keys-file]. Texts in OVERRIDES win; a key that an
existing file already holds keeps its text, so hand edits survive a rerun."""
import os, re, sys, glob
from xml.sax.saxutils import escape
keys_file = sys.argv[1] if len(sys.argv) > 1 else "../shared/survey/data_language_keys.txt"
out = "RuntimeData/Language/en/a_updater.xml"

def enums():
    found = {}
    for f in glob.glob("src/**/*.cs", recursive=True):
        t = open(f, encoding="utf-8-sig", errors="replace").read()
        t = re.sub(r"//[^\n]*|/\*.*?\*/", "", t, flags=re.S)
        for m in re.finditer(r"\benum\s+(\w+)\s*(?::\s*\w+)?\s*\{([^}]*)\}", t):
            names = [re.split(r"[=\s]", x.strip())[0] for x in m.group(2).split(",") if not re.search(r"=\s*[A-Za-z_]\w*\s*$", x)]
            names = [n for n in names if n and n not in ("Length", "ENUM_COUNT", "_TheMax", "MAX")]
            found.setdefault(m.group(1), names)  # a name declared twice: the first met, and each as File.Name
            found[os.path.splitext(os.path.basename(f))[0] + "." + m.group(1)] = names
    return found

FAMILIES = [("LVT_", "AdventureMapNodeLevelVariationType", ""), ("InputBindingsWindowTab_Name_", "InputBindingsWindowTab", ""),
            ("BoardPalette", "OtherPaletteItemType", ""), ("LOT_", "LevelObjectiveType", ""), ("BSS_", "BlockSpecialState", ""),
            ("KB_", "KeyBind", ""), ("KB_", "KeyBind", "_ToolTip"), ("SpecialSpriteType_", "SpecialSpriteType", ""),
            ("SD_", "ScrollingDirection", ""), ("StatisticsWindowTab_", "StatisticsPopup.StatisticsWindowTab", ""),
            ("AchievementsWindowTab_", "AchievementsWindowTab", ""), ("AL_", "Alignment", ""), ("WT_", "SceneWeatherType", ""),
            ("BCM_", "BlockClearingMethod", ""), ("BCM_", "BlockClearingMethod", "_ToolTip"), ("LOT_", "LevelObjectiveType", ""),
            ("Statistic_", "PuzzleStat", ""), ("CustomAxis_Name_", "CustomAxis", ""), ("CustomAxis_VeryShortName_", "CustomAxis", "")]
for suffix in ("_Failure_TargetParameterMissing", "_Failure_TargetParameterNotInteger", "_Failure_ProcessModeIsSinglePlayer",
               "_Failure_TargetPlayerAccountDoesNotExist", "_Failure_TargetPlayerAccountIsNotConnected", "_Success"):
    FAMILIES.append(("CmdResponse_", "AdminCommandType", suffix))

OVERRIDES = {"MarkLetter": "M", "FPS": "FPS", "MetersAbbrev": "m", "HoursAbbrev": "h", "MinutesAbbrev": "m",
             "SecondsAbbrev": "s", "MillisecondsAbbrev": "ms", "Official": "Official", "Beta": "Beta"}

PREFIXES = ("KeyBind_Name_", "KeyBind_Description_", "CustomAxis_Name_", "CustomAxis_VeryShortName_", "RecordedGame_", "Statistic_",
            "InputBindingsWindowTab_Name_", "SpecialSpriteType_", "StatisticsWindowTab_",
            "AchievementsWindowTab_", "AchievementType_", "PlayerSkillLevel_", "BoardPalette", "MainMenu", "SBG_", "SBT_", "GS_",
            "PR_", "UIT_", "BCM_", "ACT_", "LOT_", "AL_", "WT_", "SD_", "BSS_", "LVT_", "KB_")

def words(key):
    k = re.sub(r"_(ToolTip|Tooltip)$", "", key)
    for p in PREFIXES:
        if k.startswith(p) and len(k) > len(p):
            k = k[len(p):]
            break
    k = k.replace("_", " ")
    k = re.sub(r"(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])|(?<=[A-Za-z])(?=[0-9])", " ", k)
    w = " ".join(k.split())
    w = w[:1].upper() + w[1:].lower() if not w.isupper() else w
    if key.lower().endswith("_tooltip"):
        w = "About: " + w
    if key.startswith(("AreYouSure", "DoYou")):
        w += "?"
    return w

def main():
    text = open(keys_file, encoding="utf-8").read()
    keys, formats = [], {}
    section = None
    for line in text.splitlines():
        if line.startswith("## "):
            section = line[3]
            continue
        if section == "A" and ":" in line:
            head, body = line.split(":", 1)
            for m in re.finditer(r"(\w+)<(\w)>(,\s*\w+<\w>(?:_ToolTip)?)*(?:_ToolTip)?", body):
                pass
            fam = re.findall(r"\b(\w+?)<\w+>(_ToolTip|_Desc)?", body.split(" for ")[0]) if " for " in body else []
            items = re.split(r"\s+", body.split(":", 1)[1].split(";")[0].strip()) if " for " in body else []
            if " for " in body:
                for pre, suf in fam:
                    for it in items:
                        if re.match(r"^\w+$", it):
                            keys.append(pre + it + (suf or ""))
                if "GS_" in body or "PR_" in body:
                    keys += [p + it + "_ToolTip" for p in ("GS_", "PR_") if p in body for it in items if re.match(r"^\w+$", it)]
                extra = body.split(";", 1)[1] if ";" in body.split(" for ", 1)[1] else ""
                keys += re.findall(r"\b[A-Z]\w+\b", extra.replace("plus", ""))
            else:
                keys += [k for k in re.findall(r"\b[A-Z][A-Za-z0-9_]+\b", body)]
        elif section == "B" and not line.startswith(("Missing", "Present")):
            keys += line.split()
        elif section == "D":
            m = re.match(r"^\[[TS]\] (\S+)", line)
            if m:
                keys.append(m.group(1))
        elif section == "E":
            m = re.match(r"^(\S+) \(args=(\d+)\)", line)
            if m:
                formats[m.group(1)] = int(m.group(2))
    en = enums()
    for pre, enum, suf in FAMILIES:
        keys += [pre + n + suf for n in en.get(enum, [])]
    # KeyBindData: every bind but None, its "_UKB" tag cut, names starting "Unused" skipped.
    keys += [p + re.sub(r"_UKB.*", "", n) for n in en.get("KeyBind", []) if n != "None" and not n.startswith("Unused")
             for p in ("KeyBind_Name_", "KeyBind_Description_")]
    src = "".join(open(f, encoding="utf-8-sig", errors="replace").read() for f in glob.glob("src/**/*.cs", recursive=True))
    keys += re.findall(r'"(RecordedGame_\w+)"', src)  # StatisticsPopup's high-score column headers
    version = en["GameVersion"].index("Next") - 1  # Configuration.GetCurrentGameVersion(): GameVersion.Next - 1
    keys += ["Release_%d" % version, "Release_%d_URL" % version]
    keys += ["BlockColor%s_%d" % (s, i) for s in ("", "BeforeBlock", "BeforeBlockPlural") for i in range(9)]
    keys += ["BlockColor_%d_ToolTip" % i for i in range(9)] + ["GameOver_Tip_%d" % i for i in range(1, 10)]
    keys += ["InGameHelp_Tip_%d" % i for i in range(1, 6)] + ["PlayerSkillLevel_%d" % i for i in range(1, 6)]
    keys += ["PuzzleTitle_%02d" % i for i in range(1, 35)]
    keys += [a + "Tooltip_" + b for a in ("Solar", "HUD") for b in ("SlowMotion", "Pause", "SuperFastForward", "FastForward")]
    keys += ["CANCEL_CAPS", "REJECT", "LevelObjective_Sickened", "LevelObjective_Cured", "LevelObjective_Block",
             "LevelObjective_Blocks", "LevelObjective_Sicken", "LevelObjective_Cure", "LevelObjective_Char",
             "LevelObjective_Unchar", "LevelObjective_Charred", "LevelObjective_Uncharred"]
    existing = {}
    if os.path.exists(out):
        existing = dict(re.findall(r'<ln id="([^"]+)">(.*?)</ln>', open(out, encoding="utf-8").read(), re.S))
    seen, lines = set(), []
    for k in keys + list(existing):
        if not re.match(r"^\w+$", k) or k in seen:
            continue
        seen.add(k)
        if k in existing:
            lines.append('  <ln id="%s">%s</ln>' % (k, existing[k]))
            continue
        v = OVERRIDES.get(k) or words(k)
        if k in formats:
            v += ": " + " ".join("{%d}" % i for i in range(formats[k]))
        lines.append('  <ln id="%s">%s</ln>' % (k, escape(v)))
    os.makedirs(os.path.dirname(out), exist_ok=True)
    with open(out, "w", encoding="utf-8") as f:
        f.write('<?xml version="1.0" encoding="utf-8"?>\n<language>\n' + "\n".join(lines) + "\n</language>\n")
    print(len(lines), "keys ->", out)

main()
